/*
 * Groups points and constraints owned by a shared Verlet physics system into one game object,
 * keeping its own lists of the system's point and constraint objects. Builders call AddPoint, then
 * AddConstraint with indices into the object's point list. Update drains life and ages hit
 * records. HitObject keys records by hit type and index, so one continuous contact fires sounds
 * and the callback only once until its leave timer expires. Draw rebuilds the bounding box and
 * center from current positions each frame before drawing the health bar and optional debug
 * shapes. Destroy hands everything back to the system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using Epings;

namespace Fenlenia
{
    public class CVerletObject
    {
        //strings and debug draw
        protected string m_name;
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }

        //store constraints and points
        protected List<CVerletConstraint> m_constraintList;
        /// <summary>
        /// Holds point objects fetched from the physics system; the constraint builders take
        /// indices into this list, not system point IDs.
        /// </summary>
        protected List<CVerletPoint> m_pointList;

        //movement info
        protected CVerletSystemBase m_physicsSystemPtr;

        /// <summary>
        /// Passed to HitObject. Together with an index, each value keys a hit record, and only
        /// SAFE_ZONE and CIRCLE_ROTATOR get built-in handling there.
        /// </summary>
        public enum OBJECT_HIT_TYPE
        {
            OBJECT_NONE = 0,
            OBJECT_BOX,
            OBJECT_CIRCLE,
            OBJECT_CIRCLE_ROTATOR,
            OBJECT_SAFE_ZONE,
        };

        //debug info
        protected bool m_showDebug;
        /// <summary>
        /// Recomputed by Draw as the middle of the bounding box; null after Destroy.
        /// </summary>
        public CPointBase m_centerOfMass;
        public CPointBase m_debugSize;
        /// <summary>
        /// Set by Draw to the distance between the box corners and used as a diameter, not a
        /// radius.
        /// </summary>
        public float m_debugCircleRadius;
        /// <summary>
        /// While true, the next AddPointToAABB seeds min and max from its point instead of growing
        /// them. Draw sets it each frame so the box is rebuilt from scratch.
        /// </summary>
        bool resetAABBMinMax = true;
        public CPointBase m_debugAABBMin = new CPointBase();
        public CPointBase m_debugAABBMax = new CPointBase();

        protected Pen yellowPen = new Pen(Color.Yellow);
        protected Pen redPen = new Pen(Color.Red);

        //health
        protected Pen whiteHealthPen = new Pen(Color.White, 3.0f);
        protected Pen redHealthPen = new Pen(Color.Red, 2.0f);
        protected CPointBase centerPosPlus4X = new CPointBase(4, 0);
        protected CPointBase centerPosPlus4Y = new CPointBase(0, 4);

        //other
        protected bool m_canDie;
        protected float m_life;
        protected float m_startLife;
        /// <summary>
        /// Half the starting life, used as the half-width of the white health bar, so the full bar
        /// is m_startLife pixels wide.
        /// </summary>
        protected float m_startLifeHalf;

        //movement
        protected bool m_insideBoxAllowance = true;
        public bool InsideBoxAllowance
        {
            get
            {
                return m_insideBoxAllowance;
            }

            set
            {
                m_insideBoxAllowance = value;
            }
        }

        //helpers
        CPointBase _posDelta = new CPointBase();
        protected int m_frameCount;

        //safe zone
        protected bool m_inSafeZone;
        public bool IsInSafeZone
        {
            get
            {
                return m_inSafeZone;
            }
        }

        //hit info
        public class ObjectHitInfo
        {
            public OBJECT_HIT_TYPE objHitType;
            public int objHitIndex;
            /// <summary>
            /// True from the first hit until the leave timer expires; while true, HitObject ignores
            /// repeat hits with the same type and index.
            /// </summary>
            public bool objColliding;
            public float objHitLeaveMaxTimeElapsed = 0.5f; //wait at least 1/2 second before allowing colliding object to hit again.
            public float objHitLeaveTimeElapsed;
            /// <summary>
            /// Set by LeaveCollidingInit when contact ends; only then does Update advance
            /// objHitLeaveTimeElapsed.
            /// </summary>
            public bool objLeaveColliding;

            /// <summary>
            /// A new record starts in the colliding state, with no leave pending.
            /// </summary>
            public ObjectHitInfo(OBJECT_HIT_TYPE type, int index)
            {
                objHitType = type;
                objHitIndex = index;
                objColliding = true;
                objLeaveColliding = false;
                objHitLeaveTimeElapsed = 0.0f;
            }

            public bool LeaveColliding()
            {
                return objLeaveColliding;
            }

            /// <summary>
            /// Restarts the leave timer on every call, so repeated leave events push the expiry
            /// later.
            /// </summary>
            public void LeaveCollidingInit()
            {
                objHitLeaveTimeElapsed = 0.0f;
                objLeaveColliding = true;
            }

            public void NotColliding()
            {
                objColliding = false;
            }
        };
        private HitActionFunction m_hitActionFunction;
        /// <summary>
        /// One record per distinct type and index pair. This class only resets records and never
        /// removes them, so the list grows with the number of distinct objects hit.
        /// </summary>
        private List<ObjectHitInfo> m_lastObjectsHitType;       

        public CVerletObject(CVerletSystemBase physicsSystemPtr, string name, HitActionFunction hitActionFunction)
        {
            m_physicsSystemPtr = physicsSystemPtr;
            m_name = name;
            m_hitActionFunction = hitActionFunction;

            m_constraintList = new List<CVerletConstraint>();
            m_pointList = new List<CVerletPoint>();
            m_lastObjectsHitType = new List<ObjectHitInfo>();
            m_showDebug = true;

            m_centerOfMass = new CPointBase();
            m_debugCircleRadius = 0.0f;
            m_frameCount = 0;
            m_canDie = false;
            m_inSafeZone = false;

        }
        /// <summary>
        /// Rebuilds the box from every point's current position, then derives the center and circle
        /// size from it, so the values always match this frame's positions.
        /// </summary>
        public virtual void Draw(Graphics g, bool showMoreInfo)
        {
            // Makes the first point in the loop reset the box, discarding last frame's extents.
            resetAABBMinMax = true;

            //recalulate bounding box
            for (int i = 0; i < m_pointList.Count; ++i)
            {
                AddPointToAABB(m_pointList[i].Position);
            }

            CalculateCenterOfMass();

            //calculate circle radius
            m_debugCircleRadius = CPointBase.GetDistance(m_debugAABBMin, m_debugAABBMax);

            //draw health
            if (m_inSafeZone == false && m_centerOfMass != null)
            {
                float x = m_centerOfMass.x;
                // The bar sits above the center by half the circle size; the lines below add 8
                // more.
                float y = m_centerOfMass.y - (m_debugCircleRadius * 0.5f);

                // The white bar spans the starting life and the red bar the current life, both
                // centered on x. With a start life of 100 and a life of 40, white runs x-50 to
                // x+50 and red x-20 to x+20. Objects never given life by SetCanDie draw both bars
                // with zero length.
                g.DrawLine(whiteHealthPen, x - m_startLifeHalf, y - 8, x + m_startLifeHalf, y - 8);
                g.DrawLine(redHealthPen, x - (m_life * 0.5f), y - 8, x + (m_life * 0.5f), y - 8);
            }

            //debug
            if (m_showDebug == true)
            {
                // Draw Object border
                if (showMoreInfo == true)
                {
                    // The AABB fields are null only after Destroy.
                    if (m_debugAABBMin != null && m_debugAABBMax != null)
                    {
                        float width = m_debugAABBMax.x - m_debugAABBMin.x;
                        float height = m_debugAABBMax.y - m_debugAABBMin.y;
                        float x = m_debugAABBMin.x;
                        float y = m_debugAABBMin.y;
                        g.DrawRectangle(yellowPen, x, y, width, height);
                    }

                    // Draw a circle around the center of the AABB box. This is the center of the object
                    if (m_centerOfMass != null && m_debugCircleRadius > 0)
                    {
                        // DrawEllipse takes a bounding rectangle, so offsetting by half the size
                        // centers a circle of diameter m_debugCircleRadius on the center of mass.
                        float x = m_centerOfMass.x - (m_debugCircleRadius * 0.5f);
                        float y = m_centerOfMass.y - (m_debugCircleRadius * 0.5f);
                        g.DrawEllipse(yellowPen, x, y, m_debugCircleRadius, m_debugCircleRadius);
                    }
                }
            }
        }

        /// <summary>
        /// Drains life on every call, twice as fast inside a safe zone, then ages the leave timers
        /// of hit records.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            // just increment frame count
            m_frameCount++;
            if (m_inSafeZone == true)
            {
                //in a safe zone! so reduce health twice as fast
                ReduceLife(2.0f * deltaTime);
            }
            else
            {
                // ReduceLife stops at zero, so the health bar never grows past it.
                ReduceLife(deltaTime);
            }


            //update object collide timers
            foreach (ObjectHitInfo info in m_lastObjectsHitType.ToList())
            {
                // Only records whose contact has ended are timed. Once the elapsed time exceeds
                // the maximum (e.g. 0.6 against the default 0.5), the record is marked not
                // colliding, so HitObject reacts to that object again.
                if (info.LeaveColliding() == true)
                {
                    info.objHitLeaveTimeElapsed += deltaTime;
                    if (info.objHitLeaveTimeElapsed > info.objHitLeaveMaxTimeElapsed)
                    {
                        info.NotColliding();
                    }
                }
            }
        }

        /// <summary>
        /// Clamped at zero, so HasDied can test for reaching zero; e.g. a life of 0.3 minus 0.5
        /// gives 0, not -0.2.
        /// </summary>
        public virtual void ReduceLife(float amount)
        {
            m_life -= amount;
            if (m_life < 0)
            {
                m_life = 0.0f;
            }
        }

        /// <summary>
        /// Applies the same vector to every point in this object's list only; points of other
        /// objects are untouched.
        /// </summary>
        public virtual void ApplyAcceleration(CPointBase acceleration)
        {
            //apply to all our points
            for (int i = 0; i < m_pointList.Count; ++i)
            {
                m_pointList[i].AddAcceleration(acceleration);
            }
        }

        /// <summary>
        /// Starts the leave timer on an existing record. A leave for an object with no record, or
        /// with index -1, is ignored.
        /// </summary>
        public virtual void LeaveCollisionState(OBJECT_HIT_TYPE type, int index)
        {
            //Dont bother about colliding with us
            if (index == -1)
            {
                return;
            }

            //we are taking double hits, so only add the object if necc.
            ObjectHitInfo foundObj = FindObjectHitInfo(type, index);
            if (foundObj != null)
            {
                foundObj.LeaveCollidingInit();
            }
        }

        /// <summary>
        /// Linear search that must match both index and type, so the same index under two hit types
        /// gives two separate records.
        /// </summary>
        public ObjectHitInfo FindObjectHitInfo(OBJECT_HIT_TYPE type, int index)
        {
            //Dont bother about colliding with us
            if (index == -1)
            {
                return null;
            }

            //we are taking double hits, so only add the object if necc.
            int count = m_lastObjectsHitType.Count();
            for (int i = 0; i < count; ++i)
            {
                ObjectHitInfo objInfo = m_lastObjectsHitType[i];
                if (objInfo.objHitIndex == index && objInfo.objHitType == type)
                {
                    return objInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends without checking for an existing record; HitObject calls it only after
        /// FindObjectHitInfo returns null, which keeps pairs unique.
        /// </summary>
        public void AddObjectHitInfo(OBJECT_HIT_TYPE type, int index)
        {
            //Dont bother about colliding with us
            if (index != -1)
            {
                m_lastObjectsHitType.Add(new ObjectHitInfo(type, index));
            }
        }

        /// <summary>
        /// Acts only on a fresh contact. A record still colliding suppresses the sounds and the
        /// callback. A record whose leave timer expired is reset, and the hit is handled again.
        /// </summary>
        public virtual void HitObject(OBJECT_HIT_TYPE type, int index)
        {
            //Dont bother about colliding with us
            if (index == -1)
            {
                return;
            }

            //we are taking double hits, so only add the object if necc.
            ObjectHitInfo foundObj = FindObjectHitInfo(type, index);
            if (foundObj != null)
            {
                //already colliding, ignore
                if (foundObj.objColliding == true)
                {
                    return;
                }

                //colliding again, reuse the existing entry
                foundObj.objColliding = true;
                foundObj.objLeaveColliding = false;
                foundObj.objHitLeaveTimeElapsed = 0.0f;
            }
            else
            {
                AddObjectHitInfo(type, index);
            }

            switch (type)
            {

                // InSafeZone only acts on the first entry, but the sound plays on every fresh hit.
                case OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE:
                    InSafeZone();
                    SoundManager.Instance().PlaySoundOverride("./sfx/woohoo.ogg");
                    break;

                case OBJECT_HIT_TYPE.OBJECT_CIRCLE_ROTATOR:
                    // Next(10) returns 0 to 9, so 6 to 9 pick the first sound (4 in 10) and 0 to 5
                    // the second (6 in 10).
                    Random rand = new Random();
                    if (rand.Next(10) > 5)
                    {
                        SoundManager.Instance().PlaySoundOverride("./sfx/flick1.ogg");
                    }
                    else
                    {
                        SoundManager.Instance().PlaySoundOverride("./sfx/flick2.ogg");
                    }
                    break;
            }

            // Runs for every hit type, after the built-in handling above, and receives only the
            // type.
            if (m_hitActionFunction != null)
            {
                m_hitActionFunction(type);
            }
        }

        /// <summary>
        /// Drops constraints flagged Invisible from both this object and the system. It then splits
        /// every point shared by several remaining visible constraints, so each such constraint
        /// gets its own point and the shape can come apart.
        /// </summary>
        public void ExplodeObject()
        {
            //If an object is inactive, it needs to be remove from this and per-constraint's list
            for (int i = 0; i < m_constraintList.Count; ++i )
            {
                CVerletConstraint con = m_constraintList[i];
                if (con.Invisible == true)
                {
                    m_constraintList.RemoveAt(i);
                    m_physicsSystemPtr.RemoveConstraintFromList(con); //remove its constraint
                    // Steps back after RemoveAt so the element that shifted into slot i is not
                    // skipped.
                    i--;
                }
            }

            // We shuld recreate all points that are not linked anymore to any constraint
            List<CVerletPoint> pointList = new List<CVerletPoint>();
            // New points are gathered in a separate list and appended afterwards, because adding
            // to m_pointList during foreach would throw.
            foreach (CVerletPoint point in m_pointList)
            {
                // PointID is the system ID, which SplitPointLinkedConstraints compares with
                // constraint endpoints.
                pointList.AddRange(SplitPointLinkedConstraints(point.PointID));
            }             

            if (pointList != null && pointList.Count > 0)
            {
                m_pointList.AddRange(pointList);
            }
        }

        /// <summary>
        /// Guarded so the split happens only on the first entry; this class resets m_inSafeZone
        /// only in Destroy.
        /// </summary>
        public virtual void InSafeZone()
        {
            if (m_inSafeZone == false)
            {
                m_inSafeZone = true;
                ExplodeObject(); // Use explode to make shape more natural

            }
        }

        /// <summary>
        /// Returns null when the list is empty or no point is close enough.
        /// </summary>
        public virtual CVerletPoint FindClosestVerletPoint(CPointBase point, float range)
        {
            // Start value for the running minimum; range bounds the search as well, so a point
            // must beat both.
            float minDistSqr = 9999999.0f;

            CVerletPoint closestPoint = null;
            foreach (CVerletPoint current in m_pointList)
            {
                _posDelta.x = current.Position.x - point.x;
                _posDelta.y = current.Position.y - point.y;
                float distSqr = _posDelta.LengthSq();

                //keep track of the closest point
                if (distSqr < minDistSqr && distSqr < range)
                {
                    closestPoint = current;
                    minDistSqr = distSqr;
                }
            }
            return closestPoint;
        }

        //accessors
        public List<CVerletConstraint> GetConstraintList()
        {
            return m_constraintList;
        }
        public List<CVerletPoint> GetPointList()
        {
            return m_pointList;
        }
        /// <summary>
        /// The list is copied, so later changes to the caller's list do not reach this object; the
        /// elements themselves are shared.
        /// </summary>
        public void SetConstraintList(List<CVerletConstraint> list)
        {
            m_constraintList = new List<CVerletConstraint>(list);
        }
        public void SetPointList(List<CVerletPoint> list)
        {
            m_pointList = new List<CVerletPoint>(list);
        }
        /// <summary>
        /// pointId here is a system ID, unlike the list indices the constraint builders take.
        /// </summary>
        public CVerletPoint GetPoint(int pointId)
        {
            return m_physicsSystemPtr.GetPoint(pointId);
        }
        public CVerletConstraint GetConstraint(int pointID1, int pointID2, float distance)
        {
            return m_physicsSystemPtr.GetConstraint(pointID1, pointID2, distance);
        }
        public CVerletConstraint GetConstraint(int constraintId)
        {
            return m_physicsSystemPtr.GetConstraint(constraintId);
        }
        /// <summary>
        /// Collects the visible constraints touching a system point ID, each at most once.
        /// </summary>
        public List<CVerletConstraint> GetConstraintListForPoint(int pointID)
        {
            List<CVerletConstraint> foundList = new List<CVerletConstraint>();
            foreach (CVerletConstraint constraint in m_constraintList)
            {
                if (constraint.Invisible == false) // Don't count constraints that are down off screen
                {
                    if (constraint.PointID1 == pointID || constraint.PointID2 == pointID) 
                    {
                        // Add constraint if it is distinct from others in list
                        if (foundList.Contains(constraint) == false)
                        {
                            foundList.Add(constraint);
                        }
                    }
                }
            }

            return foundList;
        }

        /// <summary>
        /// Registers the position with the system and returns the new point's index in this
        /// object's list, which is what the constraint builders expect. Returns -1 if the system
        /// gives back no point. The position widens the debug box even then.
        /// </summary>
        public int AddPoint(CPointBase p)
        {
            AddPointToAABB(p);
            int pointID = m_physicsSystemPtr.AddPoint(p);
            CVerletPoint newPoint = GetPoint(pointID);
            if (newPoint != null) // If owned by physics system...
            {
                m_pointList.Add(newPoint); //Add new point to this list of points
            }
            else
            {
                return -1; // was never in php sys to begin with, no point or constraints
            }

            return (m_pointList.Count - 1);
        }
        public int AddConstraint(int pointID1, int pointID2, float distance)
        {
            // The indices into m_pointList are translated to system IDs here; an out-of-range
            // index throws ArgumentOutOfRangeException.
            int constraintId = m_physicsSystemPtr.AddConstraint(m_pointList[pointID1].PointID, m_pointList[pointID2].PointID, distance);
            return (AddConstraintToList(constraintId));
        }

        /// <summary>
        /// Same index translation as AddConstraint, but uses the system's
        /// AddConstraintInvMinDistance.
        /// </summary>
        public int AddConstraintInvMinDistance(int pointID1, int pointID2, float distance)
        {
            int constraintId = m_physicsSystemPtr.AddConstraintInvMinDistance(m_pointList[pointID1].PointID, m_pointList[pointID2].PointID, distance);
            return (AddConstraintToList(constraintId));
        }

        /// <summary>
        /// Same index translation as AddConstraint, but uses the system's
        /// AddConstraintInvMaxDistance.
        /// </summary>
        public int AddConstraintInvMaxDistance(int pointID1, int pointID2, float distance)
        {
            int constraintId = m_physicsSystemPtr.AddConstraintInvMaxDistance(m_pointList[pointID1].PointID, m_pointList[pointID2].PointID, distance);
            return (AddConstraintToList(constraintId));
        }

        /// <summary>
        /// Leaves the first visible constraint on the original point and gives each other one a new
        /// point registered with the system; e.g. a point shared by three constraints yields two
        /// new points. Returns only the new points, which the caller must add to m_pointList.
        /// </summary>
        public List<CVerletPoint> SplitPointLinkedConstraints(int pointID)
        {
            List<CVerletPoint> newVerletPointList = new List<CVerletPoint>();

            CVerletPoint verletPointToSplit = GetPoint(pointID);
            List<CVerletConstraint> constraintListWithPoint = GetConstraintListForPoint(pointID);
            if (constraintListWithPoint.Count > 1)
            {
                // The constraint removed from this local list keeps the original point.
                constraintListWithPoint.RemoveAt(0);

                // Create new points and mirror velocities and acceleration
                // Then add to physics system list, and to this classes list
                // Then swap out the point in the constraints for this point, to the new one

                foreach (CVerletConstraint thisConstraint in constraintListWithPoint)
                {
                    // Both this object's constraint and the one the system returns for it have
                    // their endpoint rewritten below.
                    CVerletConstraint trueThisConstraint = m_physicsSystemPtr.GetConstraint(thisConstraint);
                    CVerletPoint newPoint = new CVerletPoint(verletPointToSplit);
                    m_physicsSystemPtr.AddPoint(newPoint);
                    newVerletPointList.Add(newPoint);

                        // Only one endpoint equal to pointID is replaced per constraint, because
                        // of the else-if.
                        if (thisConstraint.PointID1 == pointID)
                        {
                            thisConstraint.PointID1 = newPoint.PointID;
                        }
                        else if (thisConstraint.PointID2 == pointID)
                        {
                            thisConstraint.PointID2 = newPoint.PointID;
                        }

                        if (trueThisConstraint.PointID1 == pointID)
                        {
                            trueThisConstraint.PointID1 = newPoint.PointID;
                        }
                        else if (trueThisConstraint.PointID2 == pointID)
                        {
                            trueThisConstraint.PointID2 = newPoint.PointID;
                        }
                }
            }

            return newVerletPointList;
        }

        /// <summary>
        /// Returns the system's constraint ID, not an index in m_constraintList, unlike AddPoint,
        /// which returns an index; returns -1 if the system has no such constraint.
        /// </summary>
        public int AddConstraintToList(int constraintId)
        {
            CVerletConstraint newConstraint = GetConstraint(constraintId);
            if (newConstraint != null)
            {
                m_constraintList.Add(newConstraint); //Add new constraint to this list of constraints
            }
            else
            {
                return -1; // was never in php sys to begin with, no point or constraints
            }

            return constraintId;
        }
        /// <summary>
        /// Grows the box to include p, or seeds it from p when a reset is pending; e.g. seeded at
        /// (5,5), then (2,9) gives min (2,5) and max (5,9).
        /// </summary>
        private void AddPointToAABB(CPointBase p)
        {
            if (resetAABBMinMax == true)
            {
                resetAABBMinMax = false;

                m_debugAABBMin.x = p.x;
                m_debugAABBMin.y = p.y;
                m_debugAABBMax.x = p.x;
                m_debugAABBMax.y = p.y;
            }
            else
            {
                //track bounding box for debug purposes
                if (p.x < m_debugAABBMin.x)
                {
                    m_debugAABBMin.x = p.x;
                }
                if (p.x > m_debugAABBMax.x)
                {
                    m_debugAABBMax.x = p.x;
                }
                if (p.y < m_debugAABBMin.y)
                {
                    m_debugAABBMin.y = p.y;
                }
                if (p.y > m_debugAABBMax.y)
                {
                    m_debugAABBMax.y = p.y;
                }
            }

            // Refreshed after every point as max minus min.
            m_debugSize = m_debugAABBMax - m_debugAABBMin;
        }
        /// <summary>
        /// Uses the box midpoint, not a weighted average of the points; e.g. min (2,5) and max
        /// (6,9) give (4,7).
        /// </summary>
        private void CalculateCenterOfMass()
        {
            m_centerOfMass = new CPointBase(m_debugAABBMin.x + ((m_debugAABBMax.x - m_debugAABBMin.x) * 0.5f),
                m_debugAABBMin.y + ((m_debugAABBMax.y - m_debugAABBMin.y) * 0.5f));
        }

        /// <summary>
        /// After Destroy the AABB fields and the center of mass are null and the pens are disposed,
        /// so do not draw or add points afterwards.
        /// </summary>
        public void Destroy()
        {
            //remove all points and constraints that this object owns
            if (m_physicsSystemPtr != null)
            {
                // The lists are handed to the system for removal before they are cleared here,
                // while they still name every owned point and constraint.
                m_physicsSystemPtr.RemovePointsAndConstraintsFromList(m_pointList, m_constraintList);
            }

            m_constraintList.Clear();
            m_pointList.Clear();

            m_centerOfMass = null;

            yellowPen.Dispose();
            redPen.Dispose();
            whiteHealthPen.Dispose();
            redHealthPen.Dispose();

            m_debugAABBMin = null;
            m_debugAABBMax = null;
            m_debugCircleRadius = 0.0f;
            m_frameCount = 0;
            m_inSafeZone = false;
        }

        /// <summary>
        /// Objects without SetCanDie never die, whatever their life; others die once life reaches
        /// zero.
        /// </summary>
        public bool HasDied()
        {
            if (m_canDie == false)
            {
                return false;
            }

            if (m_life <= 0.0f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless SetCanDie has been called.
        /// </summary>
        public void Kill()
        {
            if (m_canDie == false)
            {
                return;
            }
            m_life = 0.0f;
        }

        public bool CanDie()
        {
            return m_canDie;
        }

        /// <summary>
        /// Enables dying and sets both current and starting life, which also size the health bars;
        /// calling it again refills life.
        /// </summary>
        public void SetCanDie(float life)
        {
            m_canDie = true;
            m_life = life;
            m_startLife = life;
            m_startLifeHalf = life * 0.5f;
        }


        public CPointBase GetDebugAABBMin()
        {
            return m_debugAABBMin;
        }

        public CPointBase GetDebugAABBMax()
        {
            return m_debugAABBMax;
        }

        public CPointBase GetDebugCenterOfMass()
        {
            return m_centerOfMass;
        }


        //defines
        public delegate void HitActionFunction(OBJECT_HIT_TYPE type);

    }
}
