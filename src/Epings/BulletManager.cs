/*
 * Keeps every live bullet in one static list and drives it each frame. Update advances each
 * bullet, then drops those whose life is spent or whose tracked object or tracked bullet has
 * become null, and Draw paints what remains. The two Add methods create bullets that chase either
 * a verlet object or another bullet, and FindClosestBullet lets a caller pick a bullet to chase.
 */
using System.Collections.Generic;

namespace Epings
{
    using Fenlenia;
    using System.Drawing;

    public class BulletManager
    {
        /// <summary>
        /// Static, so all instances share one set of bullets.
        /// </summary>
        private static List<Bullet> m_bulletList;

        public BulletManager()
        {
            // Only the first construction creates the list, so ClearBullets needs an instance made
            // beforehand.
            if (m_bulletList == null)
            {
                m_bulletList = new List<Bullet>();
            }
        }

        public void Update(float deltaTime)
        {
            // Removal happens after the loop because changing m_bulletList inside its own foreach
            // throws.
            List<Bullet> removalList = new List<Bullet>();
            foreach (Bullet bullet in m_bulletList)
            {
                bullet.Update(deltaTime);

                if (bullet.life <= 0 || (bullet.isTrackingVerletObject && bullet.target == null) ||
                    (bullet.isTrackingBullet && bullet._trackingBullet == null))
                {
                    removalList.Add(bullet);
                }
            }

            foreach (Bullet bullet in removalList)
            {
                m_bulletList.Remove(bullet);
            }

            removalList.Clear();
        }

        public void Draw(Graphics g)
        {
            foreach (Bullet bullet in m_bulletList)
            {
                bullet.Draw(g);
            }
        }

        public Bullet FindClosestBullet(CPointBase position)
        {
            // This limit is compared with squared distance, so bullets farther than about 3162
            // units are never chosen; null comes back if none qualify.
            float shortestDist = 9999999.0f;
            Bullet closestBullet = null;

            foreach (Bullet bullet in m_bulletList)
            {
                // Bullets that chase other bullets are skipped, so such a bullet is never itself
                // chased.
                if (bullet.isTrackingBullet)
                    continue;

                CPointBase d = bullet.position - position;
                float distSq = d.LengthSq();

                if (distSq < shortestDist)
                {
                    closestBullet = bullet;
                    shortestDist = distSq;
                }
            }

            return closestBullet;
        }

        /// <summary>
        /// Add a bullet that tracks another bullet
        /// </summary>
        /// <param name="position"></param>
        /// <param name="targetBullet"></param>
        /// <param name="strength"></param>
        public void AddBulletAnti(CPointBase position, Bullet targetBullet, float strength)
        {
            SoundManager.Instance().PlaySound("./sfx/mouse_click.ogg");
            Bullet bullet = new Bullet(position);
            bullet.isTrackingVerletObject = false;
            bullet.isTrackingBullet = true;
            bullet._trackingBullet = targetBullet;
            // Bullet chasers move at 1.5 times default speed and are drawn orange at alpha 127.
            bullet.speed *= 1.5f;
            bullet._BulletSoftColor = Color.FromArgb(127, Color.DarkOrange);
            m_bulletList.Add(bullet);
        }

        public void AddBullet(CPointBase position, CVerletObject target, float range, float strength)
        {
            SoundManager.Instance().PlaySound("./sfx/mouse_click.ogg");
            Bullet bullet = new Bullet(position);
            bullet.target = target;
            bullet.isTrackingVerletObject = true;
            bullet.range = range;
            // Damage is half of strength, e.g. a strength of 10 gives 5.
            bullet.damage = strength * 0.5f;
            m_bulletList.Add(bullet);
        }

        public static void ClearBullets()
        {
            m_bulletList.Clear();
        }
    }
}
