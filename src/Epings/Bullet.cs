using System;
using System.Drawing;
using Fenlenia;

namespace Epings
{
    /// <summary>
    /// Homing projectile that chases either a ragdoll object or another bullet and expires when
    /// life reaches zero.
    /// </summary>
    public class Bullet
    {
        public CPointBase position;
        public CPointBase velocity;

        public float life = 5f; //how long the bullet lasts

        public float damage = 5f; //how much damage this bullet deals 
        public float speed = 100f; //how fast it should travel

        public CPointBase targetPos; //the target the bullet will track and disappear when reached
        public float range = 10000f; //range of the bullets
        public bool isTrackingVerletObject = true; //if true, this bullet will track a Verlet Object that is passed 
        public bool isTrackingBullet; //if true, this bullet will track another bullet that is passed
        public CVerletObject target = null;
         public Bullet _trackingBullet = null;

        public Color _BulletSoftColor = Color.FromArgb(127, Color.DarkOrange );

        public Bullet(CPointBase pos)
        {
            position = new CPointBase(pos.x, pos.y);
        }

        public void Update( float deltaTime )
        {
            life -= deltaTime; //update the life of the bullet

            // Life still counts down before this check, so a bullet without a target just times
            // out.
            if (isTrackingVerletObject && target == null ||
                isTrackingBullet && _trackingBullet == null)
            {
                // no targets to track return and do nothing
                return;
            }

            if (isTrackingVerletObject)
            {
                if (target != null)
                {
                    // Targets that enter a safe zone or die cancel the bullet at once instead of
                    // letting it hit.
                    if (target.IsInSafeZone || target.HasDied())
                    {
                        // i hit a safe verlet object while tracking
                        life = 0.0f;
                        targetPos = null;
                        return;
                    }
                }

                velocity = GetVectorToTarget();
                if (velocity != null)
                {
                    // A squared distance under 10 (about 3.2 units) counts as a hit.
                    if (velocity.LengthSq() < 10.0f)
                    {
                        //i hit the target so apply accelearation and damage to it
                        CVerletPoint pointWithin = GetVerletPointToTarget();
                        // A hit only counts when the object has a point within range; otherwise
                        // the bullet stays in place without moving.
                        if (pointWithin != null)
                        {
                            //i hit the target and the closest point is within the verlet i want to delete
                            //the bullet apply velocity to that point
                            //deal damage
                            life = 0.0f;
                            targetPos = null;

                            velocity.Normalise();
                            // The fixed large impulse knocks the hit point away regardless of
                            // bullet speed.
                            velocity *= 10000.0f;

                            pointWithin.AddAcceleration(velocity);
                            target.ReduceLife(damage);
                        }
                    }
                    else
                    {
                        velocity.Normalise();
                        // Scaling by deltaTime keeps speed in units per second; there is no
                        // overshoot guard, so a fast bullet may jitter around the target.
                        velocity *= speed * deltaTime;
                        position += velocity;
                    }
                }
            }
            else if (isTrackingBullet)
            {
                // A target bullet that has already expired ends this bullet too.
                if (_trackingBullet != null && _trackingBullet.life <= 0.0f)
                {
                    // tracking a bullet reduce my life and return
                    life = 0.0f;
                    _trackingBullet = null;
                    return;
                }

                velocity = GetVectorToBulletTarget();
                if (velocity != null)
                {
                    if (velocity.LengthSq() < 10.0f)
                    {
                        //i hit the target so apply accelearation and damage to it
                        life = 0.0f;
                        //now reduce the other bullets life too
                        _trackingBullet.life = 0.0f;
                        _trackingBullet = null;
                    }
                    else
                    {
                        velocity.Normalise();
                        velocity *= speed * deltaTime;
                        position += velocity;
                    }
                }
            }
        }

        private CVerletPoint GetVerletPointToTarget()
        {
            if (isTrackingVerletObject == false || target == null || target.GetDebugCenterOfMass() == null)
            {
                // not tracking verlets or no target return null
                return null;
            }

            CVerletPoint closestPoint = null;
            if (target != null)
            {
                //dont track verlet objects in safezone
                if (!target.IsInSafeZone)
                {
                    closestPoint = target.FindClosestVerletPoint(position, range);
                }
            }

            return closestPoint;
        }

        private CPointBase GetVectorToTarget()
        {
            if (isTrackingVerletObject == false || target == null || target.GetDebugCenterOfMass() == null)
            {
                // not tracking verlets or no target return null
                return null;
            }

            CVerletPoint closestPoint = null;
            if (target != null)
            {
                //dont track verlet objects in safezone
                if (!target.IsInSafeZone && !target.HasDied())
                {
                    closestPoint = target.FindClosestVerletPoint(position, 10000.0f);
                }
            }

            if (closestPoint != null)
            {
                targetPos = new CPointBase(closestPoint.Position.x, closestPoint.Position.y);
                return (closestPoint.Position - position);
            }
            else
            {
                targetPos = null;
                // Without a reachable point the bullet heads for the centre of mass, and no target
                // marker is drawn.
                return (target.GetDebugCenterOfMass() - position);
            }
        }

        private CPointBase GetVectorToBulletTarget()
        {
            if (isTrackingBullet == false || _trackingBullet == null)
            {
                // not tracking another bullet or no target return null
                return null;
            }

            if (_trackingBullet != null)
            {
                if (_trackingBullet.life > 0.0f)
                {
                    return (_trackingBullet.position - position);
                }
            }

            return null;
        }

        public void Draw(Graphics g)
        {
            // Bullets whose target is gone are not drawn, even while their life still remains.
            if (position == null ||
                isTrackingVerletObject && (target == null || target.HasDied()) ||
                isTrackingBullet && (_trackingBullet == null || _trackingBullet.life <= 0.0f))
            {
                // nothing to draw return
                return;
            }

            if (isTrackingVerletObject)
            {
                CFenleniaRenderUtil.DrawCircle(g, position, 3, Color.DarkOrange);

                if (targetPos != null)
                {
                    CFenleniaRenderUtil.DrawLine(g, position, targetPos, _BulletSoftColor);
                }
            }
            else if (isTrackingBullet)
            {
                CFenleniaRenderUtil.DrawCircle(g, position, 3, Color.DeepSkyBlue);

                if (_trackingBullet.position != null)
                {
                    CFenleniaRenderUtil.DrawLine(g, position, _trackingBullet.position, Color.DeepSkyBlue);
                }
            }
        }
    };
}
