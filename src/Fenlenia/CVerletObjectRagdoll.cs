/*
 * Builds a twelve-point stick figure in the verlet system and draws it. CreateRagdoll places the
 * points in the order the part enum expects, ties neighbouring joints with constraints whose
 * lengths come from the starting pose, and adds AddConstraintInvMinDistance links between farther
 * joints for stability. Draw reads the head and neck points and, with showMoreInfo, draws coloured
 * leg and lower spine lines, so CreateRagdoll must run first.
 */
namespace Fenlenia
{
    using System;
    using System.Drawing;

    public class CVerletObjectRagdoll : CVerletObject
    {
        /// <summary>
        /// Values match the order in which CreateRagdoll adds points, so each member is the index
        /// of that part in m_pointList; reordering either side breaks drawing.
        /// </summary>
        enum RAGDOLL_PART_ID
        {
            HEAD = 0,
            NECK,
            BODY_BACK,
            BODY_BUTT,
            ARM_LEFT_ELBOW,
            ARM_LEFT_HAND,
            ARM_RIGHT_ELBOW,
            ARM_RIGHT_HAND,
            LEG_LEFT_KNEE,
            LEG_LEFT_FOOT,
            LEG_RIGHT_KNEE,
            LEG_RIGHT_FOOT,
        };

        /// <summary>
        /// Kept per instance so the head dot needs no new brush each frame.
        /// </summary>
        SolidBrush whiteBrush = new SolidBrush(Color.White);

        public CVerletObjectRagdoll(CVerletSystemBase physicsSystemPtr, String name, HitActionFunction hitActionFunction)
            : base(physicsSystemPtr, name, hitActionFunction)
        {}

        /// <summary>
        /// Every height is measured from y in multiples of h and every side offset from x in
        /// multiples of w. With h = 10 the head sits at y+12, the neck and arms at y+17, the back
        /// at y+22.5, the butt at y+30, the knees at y+35 and the feet at y+40, so on a y-down
        /// screen the figure stands upright with its arms held out level.
        /// </summary>
        public void CreateRagdoll(float x, float y, float w, float h)
        {
            float headWidth = w * 0.75f;
            float bodyWidth = w * 0.50f;
            float elbowDistFromBody = h * 0.7f;
            float handDistFromBody = h * 1.5f;
            float kneeDistFromBody = h * 2.5f;
            float footDistFromBody = h * 3.0f;

            // Spine 1;
            int headId = this.AddPoint(new CPointBase(x, y + (h * 1.20f)));
            int neckId = this.AddPoint(new CPointBase(x, y + h + elbowDistFromBody));
            // Each constraint length is the current distance between the two new points, so the
            // starting pose is the rest pose; here it is 0.5h, which is 5 for h = 10.
            AddConstraint(headId, neckId, CPointBase.GetDistance(m_pointList[headId].Position, m_pointList[neckId].Position));

            // Spine 2;
            int backId = this.AddPoint(new CPointBase(x, y + h + (h * 1.25f)));
            AddConstraint(neckId, backId, CPointBase.GetDistance(m_pointList[neckId].Position, m_pointList[backId].Position));

            // Spine 3;
            int buttId = this.AddPoint(new CPointBase(x, y + h + (h * 2.0f)));
            AddConstraint(backId, buttId, CPointBase.GetDistance(m_pointList[backId].Position, m_pointList[buttId].Position));

            // Arms
            // Left;
            int leftElbowId = AddPoint(new CPointBase(x - w, y + h + elbowDistFromBody));
            AddConstraint(neckId, leftElbowId, CPointBase.GetDistance(m_pointList[neckId].Position, m_pointList[leftElbowId].Position));

            int leftHandId = AddPoint(new CPointBase(x - w * 2.0f, y + h + elbowDistFromBody));
            AddConstraint(leftElbowId, leftHandId, CPointBase.GetDistance(m_pointList[leftElbowId].Position, m_pointList[leftHandId].Position));

            // Right;
            int rightElbowId = AddPoint(new CPointBase(x + w, y + h + elbowDistFromBody));
            AddConstraint(neckId, rightElbowId, CPointBase.GetDistance(m_pointList[neckId].Position, m_pointList[rightElbowId].Position));
            int rightHandId = AddPoint(new CPointBase(x + w * 2.0f, y + h + elbowDistFromBody));
            AddConstraint(rightElbowId, rightHandId, CPointBase.GetDistance(m_pointList[rightElbowId].Position, m_pointList[rightHandId].Position));

            // Link arms to buddy a bit (for stability);
            AddConstraintInvMinDistance(leftElbowId, headId, headWidth);
            AddConstraintInvMinDistance(rightElbowId, headId, headWidth);

            AddConstraintInvMinDistance(leftElbowId, rightElbowId, bodyWidth);
            AddConstraintInvMinDistance(leftHandId, rightHandId, bodyWidth);

            AddConstraintInvMinDistance(leftElbowId, backId, bodyWidth);
            AddConstraintInvMinDistance(rightElbowId, backId, bodyWidth);

            AddConstraintInvMinDistance(leftElbowId, buttId, bodyWidth);
            AddConstraintInvMinDistance(rightElbowId, buttId, bodyWidth);
            AddConstraintInvMinDistance(leftHandId, backId, bodyWidth);
            AddConstraintInvMinDistance(rightHandId, backId, bodyWidth);
            AddConstraintInvMinDistance(leftHandId, buttId, bodyWidth);
            AddConstraintInvMinDistance(rightHandId, buttId, bodyWidth);


            // Legs
            int leftKneeId = AddPoint(new CPointBase(x - bodyWidth, y + h + kneeDistFromBody));
            AddConstraint(buttId, leftKneeId, CPointBase.GetDistance(m_pointList[buttId].Position, m_pointList[leftKneeId].Position));

            int leftFootId = AddPoint(new CPointBase(x - w, y + h + footDistFromBody));
            AddConstraint(leftKneeId, leftFootId, CPointBase.GetDistance(m_pointList[leftKneeId].Position, m_pointList[leftFootId].Position));

            int rightKneeId = AddPoint(new CPointBase(x + bodyWidth, y + h + kneeDistFromBody));
            AddConstraint(buttId, rightKneeId, CPointBase.GetDistance(m_pointList[buttId].Position, m_pointList[rightKneeId].Position));

            int rightFootId = AddPoint(new CPointBase(x + w, y + h + footDistFromBody));
            AddConstraint(rightKneeId, rightFootId, CPointBase.GetDistance(m_pointList[rightKneeId].Position, m_pointList[rightFootId].Position));

            // Link legs to buddy a bit (for stability);
            AddConstraintInvMinDistance(leftFootId, rightFootId, bodyWidth);
            AddConstraintInvMinDistance(leftKneeId, rightKneeId, bodyWidth);

            // These three use handDistFromBody, 1.5h, as their distance, linking the feet to the
            // neck and the head to the butt.
            AddConstraintInvMinDistance(leftFootId, neckId, handDistFromBody);
            AddConstraintInvMinDistance(rightFootId, neckId, handDistFromBody);
            AddConstraintInvMinDistance(headId, buttId, handDistFromBody);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
        }

        public override void Draw(Graphics g, bool showMoreInfo)
        {
            // Draw head (or a dot where it should be anyway);
            {
                if (m_pointList[0] != null)
                {
                    // Positions are looked up through the physics system by PointID, as in
                    // DrawSection.
                    CPointBase head = m_physicsSystemPtr.GetPoint(m_pointList[0].PointID).Position;
                    CPointBase neck = m_physicsSystemPtr.GetPoint(m_pointList[1].PointID).Position;
                    CPointBase dir = neck - head;
                    float headSpace = 0.3f;
                    // Moves the dot 30% of the way toward the neck: a head at (0,0) and a neck at
                    // (0,10) put it at (0,3).
                    head += dir * headSpace;
                    float size = 5.0f;
                    float halfSize = size * 0.5f;
                    // Subtracting halfSize centres the 5-pixel circle on that point.
                    g.FillEllipse(whiteBrush, head.x - halfSize, head.y - halfSize, size, size);
                }
            }
            // The base drawing comes after the dot, so it paints over it.
            base.Draw(g, showMoreInfo);
            if(showMoreInfo)
            {
                // Draw legs;
                this.DrawSection(g, RAGDOLL_PART_ID.LEG_LEFT_FOOT, RAGDOLL_PART_ID.LEG_LEFT_KNEE, Color.Red);
                this.DrawSection(g, RAGDOLL_PART_ID.BODY_BUTT, RAGDOLL_PART_ID.LEG_LEFT_KNEE, Color.Purple);
                this.DrawSection(g, RAGDOLL_PART_ID.BODY_BACK, RAGDOLL_PART_ID.BODY_BUTT, Color.Blue);

                this.DrawSection(g, RAGDOLL_PART_ID.LEG_RIGHT_FOOT, RAGDOLL_PART_ID.LEG_RIGHT_KNEE, Color.Green);
                this.DrawSection(g, RAGDOLL_PART_ID.BODY_BUTT, RAGDOLL_PART_ID.LEG_RIGHT_KNEE, Color.Yellow);
            }
        }
        private void DrawSection(Graphics g, RAGDOLL_PART_ID partA, RAGDOLL_PART_ID partB, Color color)
        {
            // The enum value is cast straight to an index into m_pointList, relying on the order
            // in which CreateRagdoll adds points.
            CPointBase pointA = m_physicsSystemPtr.GetPoint(m_pointList[(int)partA].PointID).Position;
            CPointBase pointB = m_physicsSystemPtr.GetPoint(m_pointList[(int)partB].PointID).Position;
            // A 3-pixel pen is made and disposed on each call.
            using (Pen pen = new Pen(color, 3.0f))
            {
                g.DrawLine(pen, pointA.x, pointA.y, pointB.x, pointB.y);
            }
        }
    }
}
