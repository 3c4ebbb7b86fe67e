using System;
using Fenlenia;
using System.Drawing;
using System.Windows.Forms;
using Fenlenia.Verlet;

namespace Epings
{
    /// <summary>
    /// Mouth-shaped spawner that drops ragdoll creatures at random X positions inside its width and
    /// animates a mouth and tongue that slides toward each drop spot.
    /// </summary>
    public class DropPortal
    {
        public float m_epingDropRate = 2f;
        public float m_epingHealth = 20f;
        public int m_epingPortalWidth = 40;
        /// <summary>
        /// Three timers advanced together in Update: index 0 is reset on every drop, index 1 gates
        /// the special drop position, index 2 delays the tongue slide.
        /// </summary>
        public float[] m_elapsedTime = new float[3];
        public float m_epingDropVecX = 20f;
        public bool m_firstUpdate = true;

        private CVerletSystemBase m_physicsSystem = null;

        private DropPortal m_previousDropPortal = null;

        public CPointBase m_dropPortalPosition;
        public CPointBase m_dropPortalSize;
        public float m_epingDropX;
        public float m_epingDropY;
        public float m_epingDropSpecX;
        public float m_epingDropSpecFreq;
        public int m_epingDropWidth;
        /// <summary>
        /// Cached fractions of m_epingPortalWidth used for the teeth and lip arcs; every method
        /// that changes the layout recomputes them.
        /// </summary>
        private float m_portalWidth0_5;
        private float m_portalWidth0_4;
        private float m_portalWidth0_45;

        public float m_epingDropLocX;
        public float m_epingDropDestX;
        public float m_epingDropPrevX;

        private bool m_shouldDropEping = true;
        private CVerletObstacle _physicsObstacle = null;

        // Shared by every portal, snapshots included, so none of them holds its own.
        static SolidBrush m_blackBrush = new SolidBrush(Color.Black);
        static Pen m_whitePen = new Pen(Color.White, 2f);

        public int mTotalEpingCount = 0;

        public int m_previousDropExpression = 0;

        public bool m_hasBeenPlaced = false;

        public DropPortal(CVerletSystemBase physicsSystem)
        {
            m_physicsSystem = physicsSystem;
            m_dropPortalPosition = new CPointBase();
        }

        /// <summary>
        /// Clear nulls the position and size, so Valid, Update and Draw treat the portal as absent
        /// until it is placed again.
        /// </summary>
        public void Clear()
        {
            mTotalEpingCount = 0;
            m_dropPortalPosition = null;
            m_dropPortalSize = null;
            m_previousDropPortal = null;
            m_epingDropRate = 2f;
            m_epingDropX = 0f;
            m_epingDropY = 0f;
            m_epingDropWidth = 0;
            m_epingDropSpecX = 0f;
            m_epingDropSpecFreq = 0f;
            m_epingHealth = 20f;
            m_epingDropLocX = 0f;
            m_epingDropDestX = 0f;
            m_epingDropPrevX = 0f;

            m_portalWidth0_5 = m_epingPortalWidth * 0.5f;
            m_portalWidth0_4 = m_epingPortalWidth * 0.4f;
            m_portalWidth0_45 = m_epingPortalWidth * 0.45f;

            m_firstUpdate = true;
            m_hasBeenPlaced = false;

            m_elapsedTime[0] = 0f;
            m_elapsedTime[1] = 0f;
            m_elapsedTime[2] = 0f;
        }

        public void ClearPortal()
        {
            m_dropPortalSize = null;
        }

        /// <summary>
        /// Position, size and obstacle are shared by reference rather than copied, so a later
        /// change to one of those objects shows up in both portals.
        /// </summary>
        public void Clone(DropPortal portal)
        {
            m_dropPortalPosition = portal.m_dropPortalPosition;
            m_dropPortalSize = portal.m_dropPortalSize;
            m_epingDropSpecX = portal.m_epingDropSpecX;
            m_epingDropRate = portal.m_epingDropRate;
            m_epingDropX = portal.m_epingDropX;
            m_epingDropY = portal.m_epingDropY;
            m_epingDropWidth = portal.m_epingDropWidth;

            m_epingDropSpecFreq = portal.m_epingDropSpecFreq;

            m_portalWidth0_5 = m_epingPortalWidth * 0.5f;
            m_portalWidth0_4 = m_epingPortalWidth * 0.4f;
            m_portalWidth0_45 = m_epingPortalWidth * 0.45f;
            m_epingHealth = portal.m_epingHealth;

            m_epingDropLocX = portal.m_epingDropLocX;
            m_epingDropDestX = portal.m_epingDropDestX;
            m_epingDropPrevX = portal.m_epingDropPrevX;

            m_epingDropVecX = portal.m_epingDropVecX;

            mTotalEpingCount = portal.mTotalEpingCount;

            m_hasBeenPlaced = portal.m_hasBeenPlaced;
            _physicsObstacle = portal._physicsObstacle;
        }

        /// <summary>
        /// m_previousDropPortal is only assigned when SetPortal runs with final set, so a placed
        /// portal reverts to its last final placement.
        /// </summary>
        public void Revert()
        {
            if (m_hasBeenPlaced)
            {
                Clone(m_previousDropPortal);
            }
            else
            {
                ClearPortal();
            }
        }

        public void ResetPortalZeroOneAnimation()
        {
            // this is to ensure that the animation behaves as expected
            m_elapsedTime[0] = m_epingDropRate; // this is done so that the eye pings start to drop on frame 1
            m_elapsedTime[1] = 0f;              // sets this frame to frame 0, so that the mouth is closed on first frame
            m_elapsedTime[2] = 0f;              // to ensure the tongue moves to the right position
            m_firstUpdate = true;               // for a perfect animation when the eye restarts animation, it will start closed
            m_epingDropLocX = m_epingDropDestX = m_epingDropX; // to ensure the tongue comes back to the centre of the eye
        }

        /// <summary>
        /// The portal is a fixed 60 by 100 box with its corner at position, unlike SetPortal, which
        /// centres the box on position.
        /// </summary>
        public void CreateStandardPortal(CPointBase position)
        {
            CPointBase size = new CPointBase(60f, 100f);

            {
                m_epingDropLocX = m_epingDropDestX = m_epingDropX = position.x + 10f;
                m_epingDropY = position.y + size.y * 0.4f;
                m_epingDropWidth = (int)size.x - 20;

                m_portalWidth0_5 = m_epingPortalWidth * 0.5f;
                m_portalWidth0_4 = m_epingPortalWidth * 0.4f;
                m_portalWidth0_45 = m_epingPortalWidth * 0.45f;

                m_dropPortalPosition = new CPointBase(position.x, position.y);
                m_dropPortalSize = new CPointBase(size.x, size.y);
            }
        }

        public void SetPosition(CPointBase position)
        {
            SetPortal(position, m_dropPortalSize, m_epingDropSpecFreq, false);
        }
        public void SetSize(CPointBase size)
        {
            // SetPortal takes the centre, and the stored position is the top-left corner.
            SetPortal(m_dropPortalPosition + m_dropPortalSize * 0.5f, size, m_epingDropSpecFreq, false);
        }
        public void SetPortal(CPointBase position, CPointBase size, float specialFrequency, bool final)
        {
            // Drops span the box width minus 10 on each side; for x 100 and width 60 the start is
            // 80 and the drop width is 40.
            m_epingDropLocX = m_epingDropDestX = m_epingDropX = position.x - size.x * 0.5f + 10f;
            m_epingDropY = position.y + size.y * 0.4f;
            m_epingDropWidth = (int)size.x - 20;

            m_portalWidth0_5 = m_epingPortalWidth * 0.5f;
            m_portalWidth0_4 = m_epingPortalWidth * 0.4f;
            m_portalWidth0_45 = m_epingPortalWidth * 0.45f;

            m_epingDropSpecFreq = specialFrequency;
            m_epingDropSpecX = m_epingDropX;

            m_dropPortalPosition = new CPointBase(position.x - size.x * 0.5f, position.y - size.y * 0.5f);
            m_dropPortalSize = new CPointBase(size.x, size.y);

            // The obstacle is created only once and afterwards just moved, so resizing here does
            // not resize the physics box; CreatePhysicsObjects rebuilds it. Without a physics
            // system there is no obstacle.
            if (_physicsObstacle == null && m_physicsSystem != null)
            {
                _physicsObstacle = m_physicsSystem.AddObstacleBoxAllowInside(new CPointBase(m_dropPortalPosition.x + (m_dropPortalSize.x * 0.5f), m_dropPortalPosition.y + (m_dropPortalSize.y * 0.5f)), m_dropPortalSize);
            }
            if (_physicsObstacle != null)
            {
                _physicsObstacle.m_position = new CPointBase(position.x, position.y);
            }

            // Only a final placement saves a snapshot for Revert, so drags through SetPosition or
            // SetSize do not overwrite it.
            if (final)
            {
                m_hasBeenPlaced = true;
                m_previousDropPortal = new DropPortal(m_physicsSystem);
                m_previousDropPortal.Clone(this);
            }
        }

        public void CreatePhysicsObjects()
        {
            if (m_physicsSystem == null)
            {
                return;
            }

            // The old obstacle is removed first so repeated calls never leave duplicate boxes in
            // the physics system.
            if (_physicsObstacle != null)
            {
                m_physicsSystem.RemoveObstacle(_physicsObstacle);
            }
            _physicsObstacle = m_physicsSystem.AddObstacleBoxAllowInside(new CPointBase(m_dropPortalPosition.x + (m_dropPortalSize.x * 0.5f), m_dropPortalPosition.y + (m_dropPortalSize.y * 0.5f)), m_dropPortalSize);
        }

        public void SetPortalSpecial(float specialX)
        {
            m_epingDropSpecX = specialX;
        }

        public bool ValidSize()
        {
            return !(m_dropPortalSize == null);
        }

        public bool Valid()
        {
            return (m_dropPortalPosition != null && m_dropPortalSize != null);
        }

        #region PORTAL ANIMATION
        /// <summary>
        /// Mouth opening factor from 0 to 1 based on how far the tongue has travelled between its
        /// previous and destination X; 1 (fully open) before any drop has happened.
        /// </summary>
        private float ZeroOneAnimation
        {
            get
            {
                if (m_epingDropPrevX == 0f)
                {
                    return 1f;
                }

                float ref_point = 0f;

                // When the previous and destination X are equal this is zero, the divisions give
                // infinity or NaN, and the clamp below turns infinity into 1 while NaN fails both
                // tests and leaves 0.
                float distance0_1 = Math.Abs(m_epingDropDestX - m_epingDropPrevX);
                float distanceDest = Math.Abs(m_epingDropDestX - m_epingDropLocX);
                float distancePrev = Math.Abs(m_epingDropLocX - m_epingDropPrevX);

                // destination points from prev =  dP = [ (dest - loc) / distance (0-1) * 2 ] - 1
                // prev points from destination = pD = [ (loc - prev) / distance (0-1) * 2 ] - 1
                float prevPointFromDest = ((distanceDest / distance0_1) * 2f) - 1f;
                float destPointFromPrev = ((distancePrev / distance0_1) * 2f) - 1f;

                // takes the first value that is > 0
                if (prevPointFromDest > 0f)
                {
                    ref_point = prevPointFromDest;
                }
                else if (destPointFromPrev > 0f)
                {
                    ref_point = destPointFromPrev;
                }

                // ensures it would be within the boundaries of the animation
                if (ref_point > 1f)
                {
                    ref_point = 1f;
                }

                return ref_point;
            }
        }
        #endregion PORTAL ANIMATION

        #region UPDATE
        public void Update(float deltaTime)
        {
            if (m_physicsSystem == null)
            {
                return;
            }

            if (m_dropPortalPosition != null && m_dropPortalSize != null)
            {
                // first index is always for the rate at which eyes are dropped
                m_elapsedTime[0] += deltaTime;
                // second index deletes pings every n second(s)
                m_elapsedTime[1] += deltaTime;
                // third index animates the drop portal
                m_elapsedTime[2] += deltaTime;

                // delay before the tongue can change position
                if (m_epingDropPrevX != 0 && m_elapsedTime[2] >= 0.2f)
                {
                    if (m_epingDropDestX - m_epingDropPrevX < 0f)
                    {
                        // Moves at m_epingDropVecX units per second and snaps to the destination
                        // so equality below can be reached exactly.
                        m_epingDropLocX -= m_epingDropVecX * deltaTime;
                        if (m_epingDropLocX <= m_epingDropDestX)
                        {
                            m_epingDropLocX = m_epingDropDestX;
                        }
                    }
                    else
                    {
                        m_epingDropLocX += m_epingDropVecX * deltaTime;
                        if (m_epingDropLocX >= m_epingDropDestX)
                        {
                            m_epingDropLocX = m_epingDropDestX;
                        }
                    }
                }

                // A drop happens only when the tongue has arrived exactly at its destination,
                // which the snapping above guarantees, and the drop rate has passed since the last
                // drop.
                if (m_shouldDropEping && m_epingDropDestX == m_epingDropLocX && m_elapsedTime[0] >= m_epingDropRate)
                {
                    DropPortalFindNewDestination();
                }
            }
        }

        /// <summary>
        /// Spawns a creature at the tongue position, then picks the next destination at least 10
        /// units from this one.
        /// </summary>
        private void DropPortalFindNewDestination()
        {
            // The special X overrides the random destination on the first drop and then every
            // m_epingDropSpecFreq seconds; a frequency of 0 limits it to the first drop. The tongue
            // moves there at once, so the creature drops at the special X.
            if (m_firstUpdate || (m_epingDropSpecFreq != 0 && m_elapsedTime[1] >= m_epingDropSpecFreq))
            {
                if (m_epingDropSpecX != 0)
                {
                    m_epingDropDestX = m_epingDropSpecX;
                    m_epingDropLocX = m_epingDropDestX;
                }

                if (m_firstUpdate)
                {
                    m_firstUpdate = false;
                }

                m_elapsedTime[1] = 0f;
            }

            m_physicsSystem.CreateStickmanSteveObject(m_epingDropLocX, m_epingDropY, 5f, 10f, m_epingHealth);

            mTotalEpingCount++;

            DroppedNewEping();

            m_elapsedTime[0] = 0f;
            m_elapsedTime[2] = 0f; // reset the index for the animation so that it always starts from the same point

            m_epingDropPrevX = m_epingDropDestX;

            // try not to drop pings in the same spot: the next one is 10 away, or half the drop
            // width in a portal too narrow for that. A width of 1 or less skips the loop.
            Random rnd = new Random();
            float distance = m_epingDropPrevX - m_epingDropDestX;
            while (Math.Abs(distance) < Math.Min(10f, (m_epingDropWidth - 1) * 0.5f))
            {
                m_epingDropDestX = m_epingDropX + rnd.Next(m_epingDropWidth);
                distance = m_epingDropPrevX - m_epingDropDestX;
            }
        }

        public void DroppedNewEping()
        {
            // Speech Bubble Stuff
            Random rndExpression = new Random();
            int expression = m_previousDropExpression;
            // Picks an expression from 0 to 4 that differs from the previous one so consecutive
            // drops never repeat a face.
            while (expression == m_previousDropExpression)
            {
                expression = rndExpression.Next(0, 5);
            }
            m_previousDropExpression = expression;

            // Drop a new speech bubble of enemy unit
            GUI.SpeechBubbleHUDManager.Instance().Say((GUI.SpeechBubbleHUDManager.FACE_EXPRESSIONS)expression, true);
        }
        #endregion UPDATE

        #region DRAW
        public void Draw(Graphics g)
        {
            if (m_dropPortalPosition != null && m_dropPortalSize != null)
            {
                // mouth definition
                float mouth_height = m_dropPortalSize.y * 0.85f;

                g.FillRectangle(m_blackBrush, m_dropPortalPosition.x, m_dropPortalPosition.y,
                                m_dropPortalSize.x, mouth_height); // mouth
                g.DrawRectangle(m_whitePen, m_dropPortalPosition.x, m_dropPortalPosition.y,
                                m_dropPortalSize.x, mouth_height); // mouth

                // One factor drives teeth, jaw and tongue, so all parts open and close together.
                float ZeroOne = this.ZeroOneAnimation;

                float offset_y = ZeroOne * 10f;
                float offset_y_jaw = ZeroOne * 15f;

                float width_1 = m_epingPortalWidth * 0.8f;
                float width_2 = m_epingPortalWidth * 0.9f;

                float x_pos = m_epingDropLocX - ((m_epingPortalWidth - 15f) * 0.5f);

                // teeth AND LIPS ANIMATION
                g.DrawArc(m_whitePen, m_epingDropLocX - m_portalWidth0_4, m_dropPortalPosition.y + m_dropPortalSize.y - 15f + offset_y,
                            width_1, 5f, 0f, 180f);
                g.DrawArc(m_whitePen, m_epingDropLocX - m_portalWidth0_45, m_dropPortalPosition.y + m_dropPortalSize.y - 10f + offset_y_jaw,
                            width_2, 5f, 0f, 180f);

                // jaw AND LIPS ANIMATION
                g.FillRectangle(m_blackBrush, x_pos, m_dropPortalPosition.y + mouth_height,
                                m_epingPortalWidth - 15f, m_dropPortalSize.y - mouth_height + offset_y_jaw); // black mask jaw
                g.DrawRectangle(m_whitePen, x_pos, m_dropPortalPosition.y + mouth_height,
                                m_epingPortalWidth - 15f, m_dropPortalSize.y - mouth_height + offset_y_jaw); // jaw stroke

                // cover the top part of the mouth to create the illusion that the lips are under i.e. hiding them lol ;)
                g.FillRectangle(m_blackBrush, m_epingDropLocX - 1f - (m_epingPortalWidth - 19f) * 0.5f, m_dropPortalPosition.y - 2f + mouth_height, m_epingPortalWidth - 17f, 4f); // mouth mask
                g.DrawArc(m_whitePen, x_pos, m_dropPortalPosition.y - 5f + mouth_height,
                            m_epingPortalWidth * 0.6f, 10f, 180f, 180f);

                // teeth ON 
                g.DrawArc(m_whitePen, m_epingDropLocX - m_portalWidth0_4, m_dropPortalPosition.y + m_dropPortalSize.y - 15f + offset_y,
                            width_1, 5f, 180f, 180f);
                g.DrawArc(m_whitePen, m_epingDropLocX - m_portalWidth0_45, m_dropPortalPosition.y + m_dropPortalSize.y - 10f + offset_y_jaw,
                            width_2, 5f, 180f, 180f);

                // lower lip STATIC
                g.DrawEllipse(m_whitePen, m_epingDropLocX - m_portalWidth0_5, m_dropPortalPosition.y + m_dropPortalSize.y + 0f + offset_y_jaw,
                            m_epingPortalWidth, 5f);

                // TONGUE AND DROOL DRAWING

                float sine = (float)Math.Sin((360f * ZeroOne) * 0.01745f);
                float cosine = (float)Math.Cos((360f * ZeroOne) * 0.01745f);

                float swirl_orbit_x = sine * 12.5f;
                float drool_orbit_x = sine * 5f;
                float swirl_orbit_y = cosine * 12.5f;
                float drool_orbit_y = cosine * 5f;

                float tongue_off_x = (m_epingPortalWidth - 120f) * 0.5f;
                float tongue_off_x2 = (m_epingPortalWidth - 30f) * 0.5f;
                float drool_swirl_x = m_dropPortalPosition.x - (m_epingPortalWidth - 105f) * 0.5f;
                float circular_drool_x = m_dropPortalPosition.x - (m_epingPortalWidth - 45f) * 0.5f;

                float offset_y_tongue = m_dropPortalPosition.y + m_dropPortalSize.y * 0.15f; // silver spot
                float offset_y_tongue_tip = m_dropPortalPosition.y + m_dropPortalSize.y * 0.6f; // tongue tip
                float offset_y_tongue_base = m_dropPortalPosition.y + m_dropPortalSize.y * 0.65f; // drool globule bit

                // tongue tip
                g.DrawEllipse(m_whitePen, m_epingDropLocX - (tongue_off_x2),
                                offset_y + offset_y_tongue_tip,
                                10f, 10f);
                // drool bit
                g.DrawEllipse(m_whitePen, m_dropPortalPosition.x - tongue_off_x,
                                offset_y_tongue_base,
                                10f, 10f);

                // drool swirl thingy
                g.DrawEllipse(m_whitePen, drool_swirl_x, offset_y_tongue,
                            25f, 25f);
                g.DrawEllipse(m_whitePen, 10f + swirl_orbit_x + drool_swirl_x, 10f + swirl_orbit_y + offset_y_tongue,
                            5f, 5f);
                g.DrawEllipse(m_whitePen, 11f + drool_swirl_x, 11f + offset_y_tongue,
                            3f, 3f);

                // tongue connect
                g.DrawLine(m_whitePen, 12.5f + swirl_orbit_x + drool_swirl_x, 12.5f + swirl_orbit_y + offset_y_tongue,
                                        5f + m_epingDropLocX - (tongue_off_x2), 5f + offset_y + offset_y_tongue_tip);

                // circular drool
                g.DrawEllipse(m_whitePen, circular_drool_x, 20f + offset_y_tongue,
                                25f, 25f);
                g.DrawEllipse(m_whitePen, 10f + (-swirl_orbit_x) + circular_drool_x, 30f + swirl_orbit_y + offset_y_tongue,
                            5f, 5f);
                g.DrawEllipse(m_whitePen, 11f + circular_drool_x, 31f + offset_y_tongue,
                            3f, 3f);

                // tongue connect
                g.DrawEllipse(m_whitePen, 3f + (-drool_orbit_x) + m_dropPortalPosition.x - tongue_off_x,
                                3f + drool_orbit_y + offset_y_tongue_base,
                                3f, 3f);

                g.DrawLine(m_whitePen, 12.5f + (-swirl_orbit_x) + circular_drool_x, 32.5f + swirl_orbit_y + offset_y_tongue,
                            5f + (-drool_orbit_x) + m_dropPortalPosition.x - tongue_off_x,
                            5f + drool_orbit_y + offset_y_tongue_base);
            }
        } // END DRAW
        #endregion DRAW
        public bool ShouldDropEping
        {
            get
            {
                return m_shouldDropEping;
            }
            set
            {
                // Only a real change resets the animation, so setting the same value again does
                // not restart the drop timing.
                if (m_shouldDropEping != value)
                {
                    ResetPortalZeroOneAnimation();
                }
                m_shouldDropEping = value;
            }
        }

    }
}
