/*
 * Models a circle or box obstacle for a Verlet simulation, whose behaviour is driven by a bitmask
 * of attributes. A Create method or Clone sets the geometry, and Create methods then call Init to
 * store the type and attributes. Update advances the rotation angles of rotator and invert
 * obstacles each frame. DrawStatic, DrawHighlight and Draw render with GDI+ pens chosen from the
 * attributes. Draw also advances the rotator's drawn direction on each call, so that line turns
 * once per draw rather than with Update's time step. GetRotatorPosition bends a collision normal
 * by the spin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Fenlenia.Verlet
{
    public class CVerletObstacle
    {
        public OBSTACLE_TYPE m_obstacleType;
        public OBSTACLE_ATTRIBUTES m_obstacleAttr;

        public CPointBase m_position;
        /// <summary>
        /// Clone, CreateCircle and CreateBox set m_colRadius to one less than m_radius.
        /// </summary>
        public float m_radius, m_colRadius;

        public CPointBase m_size, m_colSize;
        /// <summary>
        /// Scratch point that Draw reuses for each spoke end, so drawing allocates no points.
        /// </summary>
        public CPointBase m_tmpPoint = new CPointBase();
        public float m_rotation;
        public float m_angularRotation;
        /// <summary>
        /// Angle in degrees used to place the spokes of stick circles; Update moves it at a fixed
        /// rate.
        /// </summary>
        public float m_rotationSpikey;

        private Pen bluePen = new Pen(Color.Blue, 2);
        private Pen yellowPen = new Pen(Color.Yellow, 2);
        private Pen redPen = new Pen(Color.Red, 2);
        private Pen grayPen = new Pen(Color.DimGray, 2);
        /// <summary>
        /// Padding added to each axis by GetSelectionSize.
        /// </summary>
        private float m_selectionBuffer = 2;
        /// <summary>
        /// Unit direction of the rotator line drawn by Draw. It starts at (0, 1) and is replaced on
        /// every Draw of a rotator or invert circle.
        /// </summary>
        CPointBase m_rotationPrevNorm;

        private CPointBase _tmpNormal = new CPointBase();
        private CPointBase _perpNorm = new CPointBase();

        /// <summary>
        /// SubObstacles returns this same list instance, so callers fill it directly; Clone does
        /// not copy it.
        /// </summary>
        private List<CVerletObstacle> _SubObstacles = new List<CVerletObstacle>();

        public CVerletObstacle()
        {
            m_obstacleType = OBSTACLE_TYPE.OBSTACLE_NONE;
            m_obstacleAttr = OBSTACLE_ATTRIBUTES.OBSTACLE_NONE;
            // Position stays null until a Create method or Clone runs, and every draw path
            // dereferences it.
            m_position = null;
            m_radius = 0;
            m_colRadius = 0;
            m_size = new CPointBase();
            m_colSize = new CPointBase();
            m_rotation = 0;
            m_angularRotation = 0;
            m_rotationSpikey = 0;
            m_rotationPrevNorm = new CPointBase(0, 1);
        }

        /// <summary>
        /// Copies the argument's state into this instance, putting position and size into new
        /// points. The collision radius is recomputed from the radius, collision size is taken from
        /// size, and the rotator direction resets to (0, 1).
        /// </summary>
        public void Clone(CVerletObstacle obstacle)
        {
            m_obstacleType = obstacle.m_obstacleType;
            m_obstacleAttr = obstacle.m_obstacleAttr;
            m_position = new CPointBase(obstacle.m_position.x, obstacle.m_position.y);
            m_radius = obstacle.m_radius;
            // For example, radius 10 gives a collision radius of 9.
            m_colRadius = m_radius - 1;
            m_size = new CPointBase(obstacle.m_size.x, obstacle.m_size.y);
            m_colSize = new CPointBase(m_size.x, m_size.y);
            m_rotation = obstacle.m_rotation;
            m_angularRotation = obstacle.m_angularRotation;
            m_rotationSpikey = obstacle.m_rotationSpikey;
            m_rotationPrevNorm = new CPointBase(0, 1);
        }

        public void CreateCircle(CPointBase position, float radius, OBSTACLE_ATTRIBUTES attributes)
        {
            m_position = new CPointBase(position.x, position.y);
            m_radius = radius;
            m_colRadius = m_radius - 1;
            Init(OBSTACLE_TYPE.OBSTACLE_CIRCLE, attributes);

        }

        /// <summary>
        /// The rotation argument becomes the angular speed, and the angle starts at 0. Whether the
        /// circle turns still depends on the attributes passed in.
        /// </summary>
        public void CreateCircleRotating(CPointBase position, float radius, float rotation, OBSTACLE_ATTRIBUTES attributes)
        {
            CreateCircle(position, radius, attributes);
            m_rotation = 0;
            m_angularRotation = rotation;
            m_rotationSpikey = 0;
            m_rotationPrevNorm = new CPointBase(0, 1);
        }

        public void CreateBox(CPointBase position, CPointBase size, OBSTACLE_ATTRIBUTES attributes)
        {
            // Unlike CreateCircle, the caller's position and size objects are stored, not copied,
            // so later changes to them move or resize the box.
            m_position = position;
            m_size = size;
            m_colSize = new CPointBase(m_size.x, m_size.y);
            // The radius is the larger side, so size (30, 20) gives radius 30 and collision radius
            // 29.
            if (m_size.x > m_size.y)
                m_radius = m_size.x;
            else
                m_radius = m_size.y;

            m_colRadius = m_radius - 1;

            Init(OBSTACLE_TYPE.OBSTACLE_BOX, attributes);
        }

        public void Init(OBSTACLE_TYPE type, OBSTACLE_ATTRIBUTES attributes)
        {
            m_obstacleType = type;
            m_obstacleAttr = attributes;
        }

        public void Update(float deltaTime)
        {
            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR) || HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT))
            {
                // A zero speed is replaced by 2 and kept, so a rotator or invert obstacle always
                // turns.
                if (m_angularRotation == 0)
                    m_angularRotation = 2;

                // With speed 2 and deltaTime 0.5, the angle changes by 1 degree per call.
                if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROT_ANTICLOCKWISE))
                    m_rotation -= (m_angularRotation) * deltaTime;
                else
                    m_rotation += (m_angularRotation) * deltaTime;

                // Spokes turn at a fixed 200 per second against the sign of the angular speed,
                // whatever its size.
                if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_STICK))
                {
                    if (m_angularRotation > 0)
                        m_rotationSpikey -= (200.0f) * deltaTime;
                    else if (m_angularRotation < 0)
                        m_rotationSpikey += (200.0f) * deltaTime;
                }

                // Wraps the angle once per call: 365 becomes 5, and -10 becomes 350. A step larger
                // than 360 would leave it out of range.
                if (m_rotation < 0)
                    m_rotation += 360.0f;
                else if (m_rotation > 360)
                    m_rotation -= 360.0f;

                if (m_rotationSpikey < 0)
                    m_rotationSpikey += 360.0f;
                else if (m_rotationSpikey > 360)
                    m_rotationSpikey -= 360.0f;

            }
        }

        /// <summary>
        /// Boxes get their size plus the buffer, and circles get their diameter plus the buffer.
        /// Any other type gets the new point unchanged.
        /// </summary>
        public CPointBase GetSelectionSize()
        {
            CPointBase size = new CPointBase();

            switch (m_obstacleType)
            {
                case OBSTACLE_TYPE.OBSTACLE_BOX:
                    size.x = m_size.x + m_selectionBuffer;
                    size.y = m_size.y + m_selectionBuffer;
                    break;
                case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                    size.x = m_radius * 2 + m_selectionBuffer;
                    size.y = m_radius * 2 + m_selectionBuffer;
                    break;
                default:
                    break;
            }

            return size;
        }

        /// <summary>
        /// Draws an outline slightly larger than the shape: a box gets 6 added to its size, and a
        /// circle gets diameter plus 6.5, shifted by (-1, -1). Stick circles get no highlight.
        /// </summary>
        public void DrawHighlight(Graphics g)
        {
            // Hidden wins over everything, and nothing draws unless the visible bit is also set.
            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN) || m_obstacleType == OBSTACLE_TYPE.OBSTACLE_NONE)
                return;

            if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE))
                return;

            switch (m_obstacleType)
            {
                case OBSTACLE_TYPE.OBSTACLE_BOX:
                    CFenleniaRenderUtil.DrawRectangle(g, m_position, m_size + new CPointBase(6, 6), grayPen);
                    break;
                case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                    if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_STICK))
                        CFenleniaRenderUtil.DrawCircle(g, m_position - new CPointBase(1, 1), 6.5f + m_radius * 2, Color.White, 1);
                    break;
                default:
                    break;
            }
        }

        public void DrawStatic(Graphics g)
        {
            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN) || m_obstacleType == OBSTACLE_TYPE.OBSTACLE_NONE)
                return;

            if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE))
                return;

            // Pen priority is invert (yellow), then rotator (red), then allow-create-inside
            // (gray), and otherwise blue.
            Pen pen = bluePen;

            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT))
                pen = yellowPen;
            else if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR))
                pen = redPen;
            else if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE))
                pen = grayPen;

            switch (m_obstacleType)
            {
                case OBSTACLE_TYPE.OBSTACLE_BOX:
                    CFenleniaRenderUtil.DrawRectangle(g, m_position, m_size, pen);
                    break;
                case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                    if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_STICK))
                        CFenleniaRenderUtil.DrawCircle(g, m_position, m_radius * 2, pen.Color, 2);
                    break;
                default:
                    break;
            }
        }

        public List<CVerletObstacle> SubObstacles
        {
            get { return _SubObstacles; }
        }

        /// <summary>
        /// Draws only the moving parts of circles; boxes reach the default case and draw nothing
        /// here.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN) || m_obstacleType == OBSTACLE_TYPE.OBSTACLE_NONE)
                return;

            if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE))
                return;

            Pen pen = bluePen;

            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT))
                pen = yellowPen;
            else if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR))
                pen = redPen;
            else if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE))
                pen = grayPen;

            switch (m_obstacleType)
            {
                case OBSTACLE_TYPE.OBSTACLE_CIRCLE:
                    {
                        if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_STICK))
                        {
                            // Twelve spokes, 30 degrees apart, offset by the spoke angle, with
                            // 0.01745 converting degrees to radians. For i = 90 and a spoke angle
                            // of 0, the end point is about (x + r, y).
                            int spokeCount = 12;
                            for (int i = 0; i < 360; i += 360 / spokeCount)
                            {
                                m_tmpPoint.x = (float)Math.Sin((i + m_rotationSpikey) * 0.01745f) * m_radius;
                                m_tmpPoint.y = (float)Math.Cos((i + m_rotationSpikey) * 0.01745f) * m_radius;
                                m_tmpPoint.x += m_position.x;
                                m_tmpPoint.y += m_position.y;

                                CFenleniaRenderUtil.DrawLine(ref g, ref m_position, ref m_tmpPoint, ref pen);
                            }
                        }
                        else if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR) || HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT))
                        {
                            // Rotates the previous direction by adding its perpendicular, scaled
                            // by angular speed, to the direction scaled by radius, then
                            // normalising. From (0, 1) with radius 10 and speed 2, the sum is (-2,
                            // 10), which normalises to about (-0.196, 0.981), a turn of about 11.3
                            // degrees per draw.
                            _tmpNormal.x = m_rotationPrevNorm.x;
                            _tmpNormal.y = m_rotationPrevNorm.y;

                            _perpNorm.x = -_tmpNormal.y * m_angularRotation;
                            _perpNorm.y = _tmpNormal.x * m_angularRotation;

                            _tmpNormal.x *= m_radius;
                            _tmpNormal.y *= m_radius;


                            _tmpNormal.x += _perpNorm.x;
                            _tmpNormal.y += _perpNorm.y;

                            _tmpNormal.Normalise();
                            m_rotationPrevNorm.x = _tmpNormal.x;
                            m_rotationPrevNorm.y = _tmpNormal.y;

                            _tmpNormal.x *= m_radius;
                            _tmpNormal.y *= m_radius;

                            // Invert circles still advance the direction but draw no line.
                            if (!HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT))
                            {
                                _tmpNormal.x += m_position.x;
                                _tmpNormal.y += m_position.y;

                                // The line is drawn at alpha 127, half the opacity of the pen
                                // colour.
                                CFenleniaRenderUtil.DrawLine(g, m_position, _tmpNormal, Color.FromArgb(127, pen.Color), pen.Width);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true if any bit of the mask is set, so a combined mask tests for any of its
        /// bits, not all of them.
        /// </summary>
        public bool HasAttribute(OBSTACLE_ATTRIBUTES attr)
        {
            if ((m_obstacleAttr & attr) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns early if any requested bit is already present. Adding stick removes the rotator
        /// bit and zeroes the speed; Update later restores a speed of 2 if invert is set.
        /// </summary>
        public void AddAttribute(OBSTACLE_ATTRIBUTES attr)
        {
            if (HasAttribute(attr))
                return;

            if ((attr & OBSTACLE_ATTRIBUTES.OBSTACLE_STICK) > 0)
            {
                if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR))
                {
                    RemoveAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR);
                    m_angularRotation = 0;
                }
            }

            m_obstacleAttr |= attr;
        }

        public void RemoveAttribute(OBSTACLE_ATTRIBUTES attr)
        {

            if (!HasAttribute(attr))
                return;

            // XOR clears the bit, and the HasAttribute check above ensures it was set.
            m_obstacleAttr ^= attr;
        }

        /// <summary>
        /// Returns a unit vector: the normalised normal scaled by radius, plus its perpendicular.
        /// For stick obstacles the perpendicular is unit length with the sign of the speed;
        /// otherwise it is scaled by the speed. With radius 10 and speed 2, the result is turned
        /// about 11.3 degrees from the normal.
        /// </summary>
        public CPointBase GetRotatorPosition(CPointBase collisionNormal)
        {
            // Normalise works on a new point built from the argument rather than on the argument
            // itself.
            CPointBase collisionRotatorPosition = new CPointBase(collisionNormal);
            collisionRotatorPosition.Normalise();
            CPointBase perpendicular = collisionRotatorPosition.Perp();

            if (HasAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_STICK))
            {
                if (m_angularRotation > 0)
                    perpendicular *= 1;
                else if (m_angularRotation < 0)
                    perpendicular *= -1;
            }
            else
                perpendicular *= m_angularRotation;

            collisionRotatorPosition *= m_radius;
            collisionRotatorPosition += perpendicular;
            collisionRotatorPosition.Normalise();

            return collisionRotatorPosition;
        }
    }
}
