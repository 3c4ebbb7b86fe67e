/*
 * Models a turret placed in a level, whose behaviour is chosen by m_type. A gravity turret pulls
 * the nearest verlet point of the closest object toward itself and drains that object's life. A
 * missile turret fires bullets at the closest object within range, and an anti-missile turret
 * fires at the closest bullet in its BulletManager. Update runs that behaviour once per frame with
 * the list of simulated objects, carrying the chosen target, its point and a reload countdown over
 * to the next frame. DrawStatic, DrawHighlight and Draw render range rings, a selection ring for
 * user-placed turrets, and the live target line or reload ring from that same state.
 */
using System.Collections.Generic;
using System.Drawing;
using Fenlenia;

namespace Epings
{
    public class LevelObject
    {
        #region Enums
        /// <summary>
        /// Values drive every switch in this class; NONE and TYPE_MAX match no case, so they
        /// neither act nor draw, and they get no selection size.
        /// </summary>
        public enum OBJECT_TYPE
        {
            NONE                    = 0x0,

            GRAVITY_TURRET_OBJECT   = 0x1,
            MISSILE_TURRET          = 0x2,
            ANTI_MISSILE_TURRET     = 0x3,

            TYPE_MAX
        }
        #endregion

        #region Members

        // Constructors
        public LevelObject()
        {
            // Leaves the position and bullet manager unset, so both must be assigned, for instance
            // through Clone, before Update or any draw call uses them.
            m_type = OBJECT_TYPE.NONE;
        }

        public LevelObject(OBJECT_TYPE type, CPointBase position)
        {
            m_type = type;
            m_position = position;
            // Each turret made here gets its own BulletManager; both firing types add bullets to
            // it, and the anti-missile turret also searches it for targets.
            m_bulletManager = new BulletManager();
        }        

        // Clone this object
        public void Clone(LevelObject obj)
        {
            // Copies field by field; m_position and the target references are assigned, not
            // duplicated, so both objects then refer to the same instances. _userPlaced, the
            // reload countdown, m_turretRotation and the draw settings keep this object's own
            // values.
            m_position          = obj.m_position;
            m_rotation          = obj.m_rotation;
            m_type              = obj.m_type;
            m_strength          = obj.m_strength;
            m_range             = obj.m_range;
            m_rangeSq           = obj.m_rangeSq;
            m_lockon            = obj.m_lockon;
            m_inRange           = obj.m_inRange;
            m_target            = obj.m_target;
            m_targetPoint       = obj.m_targetPoint;
            m_bulletManager     = obj.m_bulletManager;
        }

        // Returns the size used when selecting the object
        public CPointBase GetSelectionSize()
        {
            // All three turret kinds use the same square, twice the range plus m_selectionBuffer
            // on each axis, so range 10 with the default buffer of 2 gives 22 by 22; any other
            // type returns the point as constructed.
            CPointBase ret = new CPointBase();

            switch (m_type)
            {
                case OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                    {
                        ret.x = m_range * 2.0f + m_selectionBuffer;
                        ret.y = m_range * 2.0f + m_selectionBuffer;
                        break;
                    }
                case OBJECT_TYPE.MISSILE_TURRET:
                    {
                        ret.x = m_range * 2.0f + m_selectionBuffer;
                        ret.y = m_range * 2.0f + m_selectionBuffer;
                        break;
                    }
                case OBJECT_TYPE.ANTI_MISSILE_TURRET:
                    {
                        ret.x = m_range * 2.0f + m_selectionBuffer;
                        ret.y = m_range * 2.0f + m_selectionBuffer;
                        break;
                    }
            }

            return ret;
        }

        /// <summary>
        ///   Mutators
        /// </summary>
        public void SetPosition(CPointBase position)
        {
            // Copies the coordinates into a new point, so later changes to the caller's point do
            // not move the turret.
            m_position = new CPointBase(position.x, position.y);
        }

        public void SetStrength(float strength)
        {
            m_strength = strength;
        }

        public void SetLockon(bool lockon)
        {
            m_lockon = lockon;
        }

        public void SetRange(float range)
        {
            m_range = range;
            // m_rangeSq is what the targeting and firing checks compare against, so assigning
            // m_range directly without this step leaves them on the old range; range 5 stores 25.
            m_rangeSq = m_range * m_range;
        }

        /// <summary>
        ///   Simulates the object behaviour based on it's type.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime, System.Collections.Generic.List<CVerletObject> objectList)
        {
            switch (m_type)
            {
                case OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                    {
                        // Computed every frame even under lock-on, because that branch reacquires
                        // from it and lets go when it is null.
                        CVerletObject closest = FindClosestObject(objectList);

                        if (!m_lockon)
                        {
                            // Without lock-on the turret retargets to the nearest eligible object
                            // every frame, and the point search below uses m_rangeSq as its limit.
                            if (m_target != closest)
                                m_target = closest;

                            if (m_target != null && !m_target.IsInSafeZone)
                                m_targetPoint = m_target.FindClosestVerletPoint(m_position, m_rangeSq);
                            else
                                m_targetPoint = null;
                        }
                        else
                        {
                            // A lock is acquired again when there is no target or the target no
                            // longer reports a centre of mass.
                            if (m_target == null || m_target.GetDebugCenterOfMass() == null)
                            {
                                m_target = closest;

                                if (m_target != null && !m_target.IsInSafeZone)
                                    m_targetPoint = m_target.FindClosestVerletPoint(m_position, m_rangeSq);
                                else
                                    m_targetPoint = null;
                            }
                            else
                            {
                                if (m_target != null && !m_target.IsInSafeZone)
                                {
                                    // A held target is searched with (2·range)² instead of
                                    // m_rangeSq, four times as large: range 10 passes 400 rather
                                    // than 100.
                                    m_targetPoint = m_target.FindClosestVerletPoint(m_position, (m_range * 2) * (m_range * 2));

                                    // Finding no point within that wider limit ends the lock.
                                    if (m_targetPoint == null)
                                    {
                                        m_target = null;
                                        m_targetPoint = null;
                                    }
                                }
                                else
                                {
                                    // A target that reached a safe zone is let go.
                                    m_target = null;
                                    m_targetPoint = null;
                                }

                                // With no eligible object left at all, the lock is dropped as
                                // well; the first test only adds that a target was still held.
                                if (closest != m_target && closest == null)
                                {
                                    m_target = null;
                                    m_targetPoint = null;
                                }
                            }
                        }

                        // The pull applies only when the target still has a centre of mass and a
                        // point was found; Draw guards its target line with the same test.
                        if (m_target != null && m_target.GetDebugCenterOfMass() != null && m_targetPoint != null)
                        {
                            // The squared distance is compared with m_strength itself: strength 4
                            // skips points within 2 units, and that early return also skips the
                            // life drain and leaves Update.
                            CPointBase direction = m_targetPoint.Position - m_position; 

                            // Avoid zero normalisation - It'll slow down the process a little bit..
                            if (direction.LengthSq() < m_strength)
                                return;

                            direction.Normalise();
                            // The negative factor turns the turret-to-point vector around so it
                            // points back at the turret; strength 2 gives an acceleration of 200
                            // toward it.
                            direction *= -(m_strength * 100.0f);

                            // Drain the life slowly!
                            m_target.ReduceLife(m_strength * 0.1f * deltaTime);
                            // The drain above scales with frame time: strength 2 over a 0.016 s
                            // frame takes 0.0032 life. The acceleration goes to the single point
                            // only.
                            m_targetPoint.AddAcceleration(direction);
                        }

                        break;
                    }
                case OBJECT_TYPE.MISSILE_TURRET:
                    {
                        // While the countdown is positive the turret only reloads and skips
                        // targeting; the countdown starts at zero, so the first update can fire.
                        if (_bulletLastFire > 0.0f)
                        {
                            _bulletLastFire -= deltaTime;
                            return;
                        }

                        // Unlike the gravity turret, the missile turret keeps no lock and
                        // reselects the nearest eligible object on each frame it is ready to fire.
                        m_target = null;
                        CVerletObject closest = FindClosestObject(objectList);
                        if (m_target != closest)
                        {
                            m_target = closest;
                        }

                        if (m_target != null && !m_target.IsInSafeZone)
                            m_targetPoint = m_target.FindClosestVerletPoint(m_position, m_rangeSq);
                        else
                            m_targetPoint = null;

                        if (m_targetPoint != null && m_targetPoint.Position != null)
                        {
                            CPointBase direction = m_targetPoint.Position - m_position;
                            // The comparison is strict, so a point exactly at the range limit does
                            // not trigger a shot.
                            if (direction.LengthSq() < m_rangeSq)
                            {
                                m_target = closest;
                                // The bullet is given the object rather than the point, along with
                                // the squared range and the strength.
                                m_bulletManager.AddBullet(m_position, closest, m_rangeSq, m_strength);
                                // Resetting to 0.75 s means roughly 47 frames of 16 ms pass before
                                // the next shot.
                                _bulletLastFire = _bulletMaxFireRate;
                            }
                        }
                        break;
                    }
                case OBJECT_TYPE.ANTI_MISSILE_TURRET:
                    {
                        if (_bulletLastFire > 0.0f)
                        {
                            _bulletLastFire -= deltaTime;
                            return;
                        }

                        // Targets are the closest bullet to the turret within this turret's own
                        // BulletManager.
                        Bullet bullet = FindClosestBullet();

                        if (bullet != null)
                        {
                            CPointBase direction = bullet.position - m_position;
                            if (direction.LengthSq() < m_rangeSq)
                            {
                                // Fires through the same manager and restarts the shared reload
                                // countdown.
                                m_bulletManager.AddBulletAnti(m_position, bullet, m_strength);
                                _bulletLastFire = _bulletMaxFireRate;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        public float TimeRemainingUntilFire()
        {
            // Gives the share of the reload still left: 1 right after firing, 0.5 with 0.375 s to
            // go. It dips slightly below 0 when the last decrement overshoots, because the
            // countdown is not clamped. _bulletMaxFireRate is the divisor, so it must stay
            // non-zero.
            return _bulletLastFire / _bulletMaxFireRate;
        }

        /// <summary>
        ///   Draws the objects in-range when not selected. Doesn't highlight.
        /// </summary>
        public void DrawStatic(Graphics g)
        {
            // Lock-on gravity turrets draw in GreenYellow with an extra faint ring at four times
            // the range, and any turret with strength above 50 gets a half-transparent ring at 1.8
            // times the range.
            switch (m_type)
            {
                case OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                    {
                        if (m_lockon)
                        {
                            CFenleniaRenderUtil.DrawCircle(g, m_position, 1.0f, Color.GreenYellow, m_drawWidth);
                            CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 2.0f, Color.GreenYellow, m_drawWidth);
                            CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 4.0f, Color.FromArgb(64, Color.GreenYellow), m_drawWidth);

                            if (m_strength > 50.0f)
                                CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 1.8f, Color.FromArgb(127, Color.GreenYellow), m_drawWidth);
                        }
                        else
                        {
                            CFenleniaRenderUtil.DrawCircle(g, m_position, 1.0f, Color.Green, m_drawWidth);
                            CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 2.0f, Color.Green, m_drawWidth);
                            
                            if (m_strength > 50.0f)
                                CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 1.8f, Color.FromArgb(127, Color.Green), m_drawWidth);
                        }
                        break;
                    }
                case OBJECT_TYPE.MISSILE_TURRET:
                    {
                        CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 2.0f, Color.DarkOrange, m_drawWidth);
                        if (m_strength > 50.0f)
                            CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 1.8f, Color.FromArgb(127, Color.DarkOrange), m_drawWidth);
                        break;
                    }
                case OBJECT_TYPE.ANTI_MISSILE_TURRET:
                    {
                        CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 2.0f, Color.DeepSkyBlue, m_drawWidth);
                        if (m_strength > 50.0f)
                            CFenleniaRenderUtil.DrawCircle(g, m_position, m_range * 1.8f, Color.FromArgb(127, Color.DeepSkyBlue), m_drawWidth);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        ///   Draws the objects highlight when selected.
        /// </summary>
        public void DrawHighlight(Graphics g)
        {
            // Only user-placed turrets are highlighted; turrets baked into the level return at
            // once.
            if (!_userPlaced)
                return;

            switch (m_type)
            {
                case OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                    {
                        // The white ring sits 6.5 beyond the range ring that DrawStatic draws.
                        CFenleniaRenderUtil.DrawCircle(g, m_position, 6.5f + m_range * 2.0f, Color.White, 1);
                        break;
                    }
                case OBJECT_TYPE.MISSILE_TURRET:
                    {
                        CFenleniaRenderUtil.DrawCircle(g, m_position, 6.5f + m_range * 2.0f, Color.White, 1);
                        break;
                    }
                case OBJECT_TYPE.ANTI_MISSILE_TURRET:
                    {
                        CFenleniaRenderUtil.DrawCircle(g, m_position, 6.5f + m_range * 2.0f, Color.White, 1);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        ///   Draws the objects when active in simulation.
        /// </summary>
        public void Draw(Graphics g)
        {
            switch (m_type)
            {
                case OBJECT_TYPE.GRAVITY_TURRET_OBJECT:
                    {
                        // Mirrors the test that guards the pull in Update, so the line shows only
                        // while a target point is held.
                        if (m_target != null && m_target.GetDebugCenterOfMass() != null && m_targetPoint != null)
                        {
                            if (m_lockon)
                                CFenleniaRenderUtil.DrawLine(g, m_position, m_targetPoint.Position, Color.GreenYellow);
                            else
                                CFenleniaRenderUtil.DrawLine(g, m_position, m_targetPoint.Position, Color.Green);
                        }
                        break;
                    }
                case OBJECT_TYPE.MISSILE_TURRET:
                    {
                        // The reload ring shrinks as the turret reloads: range 10 gives 12 right
                        // after a shot and 6 halfway. Below 4 the ring stays at 4, so a range of 6
                        // or less always shows size 4.
                        float sizeWeaponToggle = ((m_range - 4.0f) * 2.0f) * TimeRemainingUntilFire();

                        if (sizeWeaponToggle > 4.0f)
                            CFenleniaRenderUtil.DrawCircle(g, m_position, sizeWeaponToggle, Color.FromArgb(127, Color.DarkOrange), 1);
                        else
                            CFenleniaRenderUtil.DrawCircle(g, m_position, 4.0f, Color.FromArgb(127, Color.DarkOrange), 1);
                        break;
                    }
                case OBJECT_TYPE.ANTI_MISSILE_TURRET:
                    {
                        // Same reload ring as the missile turret, drawn in blue.
                        float sizeWeaponToggle = ((m_range - 4.0f) * 2.0f) * TimeRemainingUntilFire();
                        if (sizeWeaponToggle > 4.0f)
                            CFenleniaRenderUtil.DrawCircle(g, m_position, sizeWeaponToggle, Color.FromArgb(127, Color.DeepSkyBlue), 1);
                        else
                            CFenleniaRenderUtil.DrawCircle(g, m_position, 4.0f, Color.FromArgb(127, Color.DeepSkyBlue), 1);
                        break;
                    }
                default:
                    break;
            }
        }        

        protected CVerletObject FindClosestObject(List<CVerletObject> list)
        {
            // Squared distances are compared, so objects whose squared distance is 99999999 or
            // more, about 10000 units away, are never picked.
            float closest = 99999999.0f;
            CVerletObject closestObject = null;

            foreach (CVerletObject obj in list)
            {
                // The delta is written into the reused _posDelta rather than a new point per
                // object.
                CPointBase objMass = obj.GetDebugCenterOfMass();
                _posDelta.x = objMass.x - m_position.x;
                _posDelta.y = objMass.y - m_position.y;

                float d = _posDelta.LengthSq();

                // Objects in a safe zone are skipped, ties keep the earlier object, and an empty
                // list returns null.
                if (d < closest && !obj.IsInSafeZone)
                {
                    closestObject = obj;
                    closest = d;
                }
            }

            return closestObject;
        }

        protected Bullet FindClosestBullet()
        {
            // Searches this turret's own manager by distance from the turret's position.
            return m_bulletManager.FindClosestBullet(m_position);
        }

        #endregion

        #region Private Members

        public CPointBase       m_position;
        public float            m_rotation;
        public OBJECT_TYPE      m_type;

        /// <summary>
        /// Sets the pull force, life drain and bullet strength, and above 50 adds an extra ring in
        /// DrawStatic.
        /// </summary>
        public float            m_strength;
        /// <summary>
        /// Set through SetRange so that m_rangeSq follows it.
        /// </summary>
        public float            m_range;
        /// <summary>
        /// Squared range used by the targeting and firing distance checks.
        /// </summary>
        public float            m_rangeSq;

        /// <summary>
        ///     Locks onto the closest particle until it is out of range and dies
        /// </summary>
        public bool             m_lockon;
        public bool             m_inRange;

        /// <summary>
        ///     Stores the current objects that we are targeting locally so that we 
        ///     don't have to search for our closest particle every frame.
        /// 
        ///     Only apply if we have lockon enabled on the current object. 
        /// </summary>
        public Fenlenia.CVerletObject  m_target;
        /// <summary>
        /// The particle of m_target that the gravity turret pulls, or that the missile turret
        /// measures its range against; cleared whenever the target is.
        /// </summary>
        public Fenlenia.CVerletPoint   m_targetPoint;

        /// <summary>
        ///     Used to determine if an object was built by the user or an object 
        ///     baked into the level.
        /// </summary>
        public bool             _userPlaced             = false;
        /// <summary>
        /// Wraps _userPlaced; DrawHighlight draws only when it is true.
        /// </summary>
        public bool UserPlaced
        {
            get { return _userPlaced; }
            set { _userPlaced = value; }
        }

        /// <summary>
        ///     Bullets fired by this turret
        /// </summary>
        public BulletManager    m_bulletManager;

        ///
        /// Used to render the rotation of the turret
        ///
        public float            m_turretRotation;

        /// <summary>
        ///     How fast our bullets can be fired. Reloading mechanism.
        /// </summary>
        private float           _bulletMaxFireRate      = 0.75f; // seconds (max time)
        /// <summary>
        /// Reload countdown in seconds; a positive value means still reloading, and Update lowers
        /// it by deltaTime until it reaches zero or below.
        /// </summary>
        private float           _bulletLastFire;

        /// <summary>
        ///     Level Editor: Used while selecting our objects
        ///     
        ///     Used as a fudge factor to determine the size of our
        ///     engines. Used as a result of how GDI draws our lines.
        /// </summary>
        private int             m_drawWidth             = 2;
        /// <summary>
        /// Added once to each axis of the size from GetSelectionSize.
        /// </summary>
        public float            m_selectionBuffer       = 2.0f;
        #endregion

        /// <summary>
        ///     Reused to avoid allocating a new point for every object checked.
        /// 
        ///     Used in the FindClosestObject function
        /// </summary>
        private CPointBase      _posDelta               = new CPointBase();
    }
}
