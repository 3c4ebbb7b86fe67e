/*
 * Simulates points, distance constraints, obstacles and multi-point objects such as ragdolls with
 * Verlet integration, where a point's velocity is implied by its current and last positions.
 * Initialise must run before use because it creates the lists, and Clear discards them again. Each
 * Update updates obstacles, removes dead objects, integrates every point, relaxes all constraints
 * m_numIterations times, then accelerates, updates and collides each object against every
 * obstacle. Point and constraint IDs are list indexes: RemovePointsAndConstraintsFromList nulls
 * slots that the Add methods refill first, so surviving IDs stay valid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Fenlenia
{
    public class CVerletSystemBase
    {
        /// <summary>
        /// While true, Update returns at once, and forces passed to AddForce keep accumulating in
        /// the meantime.
        /// </summary>
        public bool Paused { get; set; }
        /// <summary>
        /// Indexed by constraint ID; entries removed through RemovePointsAndConstraintsFromList
        /// stay as null slots.
        /// </summary>
        private List<CVerletConstraint> m_constraintList;
        /// <summary>
        /// Indexed by point ID, so m_pointList[i].PointID is i; freed slots are null until AddPoint
        /// reuses them.
        /// </summary>
        private List<CVerletPoint> m_pointList;
        /// <summary>
        /// Relaxation passes over all constraints per Update; more passes bring constraint lengths
        /// closer to their rest distances at more cost.
        /// </summary>
        private int m_numIterations;
        private List<Verlet.CVerletObstacle> m_obstacleList;
        private List<CVerletObject> m_objectList;
        /// <summary>
        /// Divided by deltaTime in each Update before use, so (0,8) at deltaTime 0.02 becomes
        /// (0,400).
        /// </summary>
        private CPointBase m_gravity;
        /// <summary>
        /// Summed by AddForce and zeroed in Update after it has gone into that step's acceleration,
        /// so a force counts for one step.
        /// </summary>
        private CPointBase m_force;
        public bool m_showMoreInfo;

        Pen pointPen = new Pen(Color.Blue, 2.0f);
        Pen constraintPen = new Pen(Color.White, 2.0f);
        Pen constraintInvPen = new Pen(Color.Gray, 0.5f);

        /// <summary>
        /// Handed to every ragdoll created by this system.
        /// </summary>
        private CVerletObject.HitActionFunction m_hitActionFunction;

        public CVerletSystemBase(CVerletObject.HitActionFunction hitActionFunction)
        {
            constraintPen.StartCap  = LineCap.Round;
            constraintPen.EndCap    = LineCap.Round;

            m_hitActionFunction = hitActionFunction;
            m_numIterations = 100;
            m_showMoreInfo = false;
        }

        /// <summary>
        /// Replaces all four lists with empty ones and resets gravity, force and iteration count;
        /// earlier objects are dropped without Destroy being called.
        /// </summary>
        public void Initialise()
        {
            m_constraintList    = new List<CVerletConstraint>();
            m_pointList         = new List<CVerletPoint>();
            m_obstacleList      = new List<Verlet.CVerletObstacle>();
            m_objectList        = new List<CVerletObject>();
            m_gravity           = new CPointBase(0.0f, 8.0f);
            m_force             = new CPointBase(0.0f, 0.0f);
            m_numIterations     = 100;

            Paused = false;
        }

        /// <summary>
        /// Sets every list to null, so Update returns early and the Add, Get, Draw and count
        /// methods need Initialise to run again first. Objects are not destroyed here.
        /// </summary>
        public void Clear()
        {
            Paused = false;

            if (m_constraintList != null)
            {
                m_constraintList.Clear();
            }
            m_constraintList = null;

            if (m_pointList != null)
            {
                m_pointList.Clear();
            }
            m_pointList = null;

            if (m_obstacleList != null)
            {
                m_obstacleList.Clear();
            }
            m_obstacleList = null;

            if (m_objectList != null)
            {
                m_objectList.Clear();
            }
            m_objectList = null;
        }

        /// <summary>
        /// deltaTime must be non-zero, since gravity is divided by it below.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (Paused)
            {
                return;
            }

            // Nothing is simulated without points, and m_force keeps its value because the reset
            // further down is skipped.
            if(m_pointList == null ||
                m_pointList.Count == 0)
            {
                return;
            }

            //	Update obstacles
            foreach (Verlet.CVerletObstacle obstacle in m_obstacleList)
            {
                obstacle.Update(deltaTime);
            }

            // Dead and out-of-bounds objects are removed before integration, so they take no part
            // in this step.
            KillDeadObjects();

            //	Calculate the total acceleration
            float inverseDeltaTime = 1.0f / deltaTime;
            // Only objects receive this value, in the second pass below; points integrate with
            // their own Acceleration.
            CPointBase acceleration = (m_gravity * inverseDeltaTime) + m_force;

            //	Perform Verlet integration
	        float deltaTime2 = deltaTime * deltaTime;

            //	Update the position of all the points
            {
                int i, size = m_pointList.Count;
                CVerletPoint point;
                float accelerationX, accelerationY, velocityX, velocityY;

                for (i = 0; i < size; ++i)
                {
                    point = m_pointList[i];
                    if (point != null)
                    {
                        accelerationX = point.Acceleration.x * deltaTime2;
                        accelerationY = point.Acceleration.y * deltaTime2;

                        // The implied velocity is the distance moved last step plus acceleration
                        // times deltaTime squared, e.g. x 10, last x 9, acceleration 100 and
                        // deltaTime 0.1 give 1 + 1 = 2.
                        velocityX = point.Position.x - point.LastPosition.x + accelerationX;
                        velocityY = point.Position.y - point.LastPosition.y + accelerationY;

                        point.Update(velocityX, velocityY);
                    }
                }
            }

            m_force.SetZero();

	        //  Relax the pool of points by cycling through all the point-constraints
	        //  Do this as many times as necessary to get a good pool
            {
                // Each pass moves the two points of a constraint toward its rest distance by half
                // the current error in total. E.g. length 12 and distance 10 along x give
                // difference 2/24*0.5, about 0.0417, so each point moves 0.5 and the gap becomes
                // 11; for an isolated constraint the error halves on every one of the 100 passes.
                int numConstraints = m_constraintList.Count;
                if (numConstraints > 0)
                {
                    for (int j = 0; j < m_numIterations; ++j)
                    {
                        for (int i = 0; i < numConstraints; ++i)
                        {
                            CVerletConstraint constraint = m_constraintList[i];
                    
                            if(constraint != null)
                            {
                                // Both IDs must index live points; a constraint naming a freed
                                // slot would dereference null here.
                                CVerletPoint p1 = m_pointList[constraint.PointID1];
                                CVerletPoint p2 = m_pointList[constraint.PointID2];

                                float deltaX = p1.Position.x - p2.Position.x;
                                float deltaY = p1.Position.y - p2.Position.y;

                                float deltaLength = (deltaX * deltaX) + (deltaY * deltaY);
                                deltaLength = (float)(Math.Sqrt(deltaLength));

                                float difference = (deltaLength - constraint.Distance) / (deltaLength + deltaLength) * 0.5f;
                                // When the points are closer than half the rest distance, the push
                                // apart is scaled by 2*(1 - 2*length/distance). E.g. length 2 and
                                // distance 10: difference -1 becomes -1.2, so each point moves 2.4
                                // outward and the gap grows to 6.8.
                                if (constraint.Distance > deltaLength * 2.0f)
                                    difference *= 2.0f * (1.0f - ((deltaLength * 2.0f) / constraint.Distance));
                                float deltaX1 = deltaX * difference;
                                float deltaY1 = deltaY * difference;

		                        // Invisible constraints act one-sidedly: a min-distance one pushes
		                        // only when the points are closer than InvisibleMinDistance, a
		                        // max-distance one pulls only when they are farther than
		                        // InvisibleMaxDistance, and a limit of zero is ignored. Between
		                        // the limits the points are left alone.
		                        if(constraint.Invisible)
                                {
                                    float length = Math.Abs(deltaLength);
                                    if(constraint.InvisibleMinDistance != 0.0f && length < constraint.InvisibleMinDistance)
                                    {
                                        if(deltaLength > 0.0f)
                                        {
                                            p1.Position.x -= deltaX1;
                                            p1.Position.y -= deltaY1;

                                            p2.Position.x += deltaX1;
                                            p2.Position.y += deltaY1;
                                        }
                                        else
                                        {
                                            p1.Position.x += deltaX1;
                                            p1.Position.y += deltaY1;

                                            p2.Position.x -= deltaX1;
                                            p2.Position.y -= deltaY1;
                                        }
                                    }
                                    else if (constraint.InvisibleMaxDistance != 0.0f && length > constraint.InvisibleMaxDistance)
                                    {
                                        if (deltaLength < 0.0f)
                                        {
                                            p1.Position.x += deltaX1;
                                            p1.Position.y += deltaY1;

                                            p2.Position.x -= deltaX1;
                                            p2.Position.y -= deltaY1;
                                        }
                                        else
                                        {
                                            p1.Position.x -= deltaX1;
                                            p1.Position.y -= deltaY1;

                                            p2.Position.x += deltaX1;
                                            p2.Position.y += deltaY1;
                                        }
                                    }
                                }
                                else
                                {
                                    p1.Position.x -= deltaX1;
                                    p1.Position.y -= deltaY1;

                                    p2.Position.x += deltaX1;
                                    p2.Position.y += deltaY1;
                                }
                            }
                        }
                    }
                }

                //First pass on "inside box" allowance
                foreach(CVerletObject obj in m_objectList)
                {
                    if(obj.InsideBoxAllowance)
                    {
                        bool	insideBox = false;

				        for(int i = 0; i < m_obstacleList.Count; ++i)
				        {
                            if(m_obstacleList[i].HasAttribute(Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE) && IsObjectInsideObstacle(obj, m_obstacleList[i], i))
					        {
						        insideBox = true;
					        }
				        }

				        if(!insideBox)
				        {
					        obj.InsideBoxAllowance = false;
				        }
                    }
                }

                // Second pass do normal calculations
                foreach (CVerletObject obj in m_objectList)
                {
                    // Objects in a safe zone get no gravity or force but are still updated and
                    // collided.
                    if(!obj.IsInSafeZone)
                    {
                        obj.ApplyAcceleration(acceleration);
                    }
                    obj.Update(deltaTime);

                    // The obstacle's list index goes with every hit and leave call, so removing
                    // obstacles changes the indexes objects receive afterwards.
                    for (int i = 0; i < m_obstacleList.Count; ++i)
                    {
                        Verlet.CVerletObstacle obstacle = m_obstacleList[i];
                        CheckObjectAgainstObstacle(obj, obstacle, i);
                    }
                }
            }
        }

        /// <summary>
        /// Only boxes are tested, using the object's centre of mass and debug size as its box; a
        /// circle obstacle returns false.
        /// </summary>
        private bool IsObjectInsideObstacle(CVerletObject obj, Verlet.CVerletObstacle obstacle, int obstacleIndex)
        {
            if(obstacle.m_obstacleType == Verlet.OBSTACLE_TYPE.OBSTACLE_BOX)
            {
                if (CFenleniaCollisionUtil.BoxBoxCollide(ref obj.m_centerOfMass,	ref obj.m_debugSize,
								                         ref obstacle.m_position,	ref obstacle.m_colSize))
				{
					//------------------------
					//	It is inside a box
					return true;
				}
				return false;
            }
            return false;
        }

        /// <summary>
        /// A coarse overlap test runs first, calling LeaveCollisionState and returning when the
        /// object's bounds miss the obstacle. Otherwise each object point on the wrong side is
        /// moved to the boundary and reported through HitObject. Inverted obstacles hold points
        /// inside rather than outside, and their hits count as safe-zone hits.
        /// </summary>
        private void CheckObjectAgainstObstacle(CVerletObject obj, Verlet.CVerletObstacle obstacle, int obstacleIndex)
        {
            bool invert = obstacle.HasAttribute(Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT);

            switch(obstacle.m_obstacleType)
	        {
		        case Verlet.OBSTACLE_TYPE.OBSTACLE_BOX:
                {
			        if(!CFenleniaCollisionUtil.BoxBoxCollide(ref obj.m_centerOfMass,		    ref obj.m_debugSize,
								                         ref obstacle.m_position,	ref obstacle.m_colSize))
			        {
				        //------------------------
				        //	No collision
				        obj.LeaveCollisionState(CVerletObject.OBJECT_HIT_TYPE.OBJECT_BOX, obstacleIndex);
				        return;
			        }
			        break;
                }
		        case Verlet.OBSTACLE_TYPE.OBSTACLE_CIRCLE:
		        {
			
                    if(CFenleniaCollisionUtil.CircleCircleCollideFast(obj.m_centerOfMass, obj.m_debugCircleRadius,
						                                            obstacle.m_position, obstacle.m_radius) == POINT_CLASSIFICATION.OUTSIDE)
			        {
				        //------------------------
				        //	No collision
				        if(obstacle.HasAttribute(Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR))
				        {
					        obj.LeaveCollisionState(CVerletObject.OBJECT_HIT_TYPE.OBJECT_CIRCLE_ROTATOR, obstacleIndex);
				        }
				        else
				        {
					        obj.LeaveCollisionState(CVerletObject.OBJECT_HIT_TYPE.OBJECT_CIRCLE, obstacleIndex);
				        }
				        return;
			        }
			        break;
                }
	        }											

	        //-----------------------------
	        //	Collision
	        float offset = invert ? 2.0f : -1.0f;
	        CPointBase myOffsetVec = new CPointBase(offset, offset);

	        int	numPoints = obj.GetPointList().Count;
            CVerletPoint someObjectPoint = null;

	        switch(obstacle.m_obstacleType)
	        {
		        case Verlet.OBSTACLE_TYPE.OBSTACLE_BOX:
		        {
			        // While the object still holds its allowance, this box does not push it.
			        if(obstacle.HasAttribute(Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE) &&
				        obj.InsideBoxAllowance == true)
			        {
				        //------------------------
				        //	Don't do the following
				        return;
			        }

                    CPointBase boxPos = obstacle.m_position - myOffsetVec;
                    CPointBase boxSize = obstacle.m_colSize - myOffsetVec;

			        CPointBase FirstNormal = null;
			        CPointBase FirstFidPos = null;

			        // The centre of mass's normal and boundary point are the reference for the
			        // corner adjustment below; inverted boxes skip that adjustment.
			        if(!invert)
			        {
                        FirstNormal = CFenleniaCollisionUtil.PointBoxGetNormal(obj.m_centerOfMass, boxPos, boxSize);
                        FirstFidPos = CFenleniaCollisionUtil.PointBoxGetPosition(obj.m_centerOfMass, boxPos, boxSize, POINT_CLASSIFICATION.INSIDE);
			        }

			        for(int i = 0; i < numPoints; ++i)
			        {
				        someObjectPoint = obj.GetPointList()[i];
                        POINT_CLASSIFICATION pointRelativeLineClassification = CFenleniaCollisionUtil.PointBoxCollide(someObjectPoint.Position, boxPos, boxSize);
        				
				        if((!invert && pointRelativeLineClassification == POINT_CLASSIFICATION.INSIDE) ||
					        (invert && pointRelativeLineClassification == POINT_CLASSIFICATION.OUTSIDE))
				        {
                            CPointBase normal = CFenleniaCollisionUtil.PointBoxGetNormal(someObjectPoint.Position, boxPos, boxSize);
                            CPointBase fidPos = CFenleniaCollisionUtil.PointBoxGetPosition(someObjectPoint.Position, boxPos, boxSize, pointRelativeLineClassification);

					        // When a point's normal on an axis is the exact opposite of the
					        // centre's, its boundary coordinate on that axis is replaced by the
					        // centre's, so the point is placed on the same side as the centre.
					        if(!invert)
					        {
						        //	Optimize the fid pos so it doesnt get jammed at the corners
						        if(normal.x != 0.0f && normal.x == -FirstNormal.x)
						        {
							        fidPos.x = FirstFidPos.x;
						        }
						        if(normal.y != 0.0f && normal.y == -FirstNormal.y)
						        {
							        fidPos.y = FirstFidPos.y;
						        }
					        }

                            // For solid boxes LastPosition goes to the boundary point and Position
                            // beyond it by 15% of the penetration, so the next implied velocity is
                            // -0.15 times the penetration. E.g. a point at (10,5) with boundary
                            // point (10,0) ends with LastPosition (10,0) and Position (10,-0.75).
                            CPointBase intersectionVector = someObjectPoint.Position - fidPos;

                            //Reflect point according to normal
					        if(!invert)
					        {
                                someObjectPoint.Reflect(normal);
                                someObjectPoint.LastPosition.x = fidPos.x;
                                someObjectPoint.LastPosition.y = fidPos.y;
                                someObjectPoint.Position = someObjectPoint.LastPosition - (intersectionVector * 0.15f);
					        }
					        else
					        {
                                // For inverted boxes the point is only placed on the boundary;
                                // LastPosition keeps its value.
                                someObjectPoint.Reflect(normal);
						        someObjectPoint.Position.x = fidPos.x;
						        someObjectPoint.Position.y = fidPos.y;
					        }

					        //	Register hit
					        if(invert)
					        {
						        obj.HitObject(CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE, obstacleIndex);
					        }
					        else
					        {
						        obj.HitObject(CVerletObject.OBJECT_HIT_TYPE.OBJECT_BOX, obstacleIndex);
					        }

				        }
			        }
			        break;
		        }
		        case Verlet.OBSTACLE_TYPE.OBSTACLE_CIRCLE:
		        {
                    CPointBase circleCenter = obstacle.m_position;
			        for(int i = 0; i < numPoints; ++i)
			        {
				        someObjectPoint = obj.GetPointList()[i];
				        POINT_CLASSIFICATION pointRelativeLineClassification = 
					        CFenleniaCollisionUtil.PointCircleCollideFast(	someObjectPoint.Position, 
															            circleCenter, 
															            obstacle.m_radius-offset);
        	        	
				        if((!invert && pointRelativeLineClassification == POINT_CLASSIFICATION.INSIDE) ||
					        (invert && pointRelativeLineClassification == POINT_CLASSIFICATION.OUTSIDE ))
				        {
					        // The normal runs from the point toward the centre; for solid rotator
					        // circles it is then replaced by the rotator's result.
					        CPointBase normal = circleCenter - someObjectPoint.Position;		
					        normal.Normalise();
					        bool	rotator = obstacle.HasAttribute(Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR);

					        if(!invert)
					        {
						        if(rotator)
						        {
							        normal = obstacle.GetRotatorPosition(normal);
						        }
					        }

					        someObjectPoint.Reflect(normal);
					        // Places the point on the adjusted circle along the normal. E.g.
					        // centre (0,0), radius 40, point (30,0): radius 41, normal (-1,0), new
					        // position (41,0); inverted, a point at (39,0) against radius 38 goes
					        // to (38,0).
					        someObjectPoint.Position.x = circleCenter.x - (normal.x * (obstacle.m_radius - offset));
					        someObjectPoint.Position.y = circleCenter.y - (normal.y * (obstacle.m_radius - offset));

					        //	Register hit
					        if(invert)
					        {
						        obj.HitObject(CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE, obstacleIndex);
					        }
					        else if(rotator)
					        {
						        obj.HitObject(CVerletObject.OBJECT_HIT_TYPE.OBJECT_CIRCLE_ROTATOR, obstacleIndex);
					        }
					        else
					        {
						        obj.HitObject(CVerletObject.OBJECT_HIT_TYPE.OBJECT_CIRCLE, obstacleIndex);
					        }

				        }
			        }
			        break;
		        }
	        }
        }

        public void DrawStaticDebug(Graphics g)
        {
            foreach (Verlet.CVerletObstacle obstacle in m_obstacleList)
            {
                obstacle.DrawStatic(g);
            }
        }

        public void DrawDebug(Graphics g)
        {
            // Invisible constraints are not drawn. Coincident points give deltaLength zero in
            // Update, where the division can produce NaN coordinates; the test below keeps those
            // out of DrawLine.
            for (int i = 0; i < m_constraintList.Count; ++i)
            {
                CVerletConstraint constraint = m_constraintList[i];
                if (constraint != null && constraint.Invisible == false)
                {
                    CVerletPoint p1 = m_pointList[constraint.PointID1];
                    CVerletPoint p2 = m_pointList[constraint.PointID2];
                    
                    if(!float.IsNaN(p1.Position.x) &&
                       !float.IsNaN(p1.Position.y) &&
                       !float.IsNaN(p2.Position.x) &&
                       !float.IsNaN(p2.Position.y))
                       {
					        g.DrawLine(constraintPen,
								        p1.Position.x, p1.Position.y, 
								        p2.Position.x, p2.Position.y);
                       }
                }
            }

            foreach (Verlet.CVerletObstacle obstacle in m_obstacleList)
            {
                obstacle.Draw(g);
            }

            foreach (CVerletObject obj in m_objectList)
            {
                obj.Draw(g, m_showMoreInfo);
            }
        }

        public void AddForce(CPointBase force)
        {
            // Accumulates until the next Update that reaches integration, which zeroes it.
            m_force += force;
        }

        public CPointBase GetForce()
        {
            return m_force;
        }


        //--------------------------
        //  OBSTACLES

        public void AddObstacle(Verlet.CVerletObstacle obstacle)
        {
            m_obstacleList.Add(obstacle);
        }

        public bool RemoveObstacle(Verlet.CVerletObstacle obstacle)
        {
            return m_obstacleList.Remove(obstacle);
        }

        public int GetNumObstacles()
        {
            return m_obstacleList.Count;
        }

        public List<Verlet.CVerletObstacle> GetObstacleList()
        {
            return m_obstacleList;
        }

        /// <summary>
        /// INVERT is added only when inverted, which keeps points inside the circle instead of
        /// outside.
        /// </summary>
        public Verlet.CVerletObstacle AddObstacleCircle(CPointBase pos, float r, bool inverted)
        {
            Verlet.CVerletObstacle obstacle = new Verlet.CVerletObstacle();

            Verlet.OBSTACLE_ATTRIBUTES attributes = Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT;
            attributes |= Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_VERTICAL;
            attributes |= inverted ? Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT : 0;

            obstacle.CreateCircle(pos, r, attributes);

            m_obstacleList.Add(obstacle);

            return obstacle;
        }

        public Verlet.CVerletObstacle AddObstacleCircleRotator(CPointBase pos, float r, float rotation, bool inverted)
        {
            Verlet.CVerletObstacle obstacle = new Verlet.CVerletObstacle();

            Verlet.OBSTACLE_ATTRIBUTES attributes = Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT;
            attributes |= Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_VERTICAL;
            attributes |= Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR;
            attributes |= inverted ? Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT : 0;

            obstacle.CreateCircleRotating(pos, r, rotation, attributes);

            m_obstacleList.Add(obstacle);

            return obstacle;
        }

        public Verlet.CVerletObstacle AddObstacleBox(CPointBase pos, CPointBase size, bool inverted)
        {
            Verlet.CVerletObstacle obstacle = new Verlet.CVerletObstacle();

            Verlet.OBSTACLE_ATTRIBUTES attributes = Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT;
            attributes |= Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_VERTICAL;
            attributes |= inverted ? Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT : 0;

            obstacle.CreateBox(pos, size, attributes);

            m_obstacleList.Add(obstacle);

            return obstacle;
        }

        /// <summary>
        /// Carries only ALLOW_CREATE_INSIDE, without VERTICAL or INVERT; objects still holding
        /// InsideBoxAllowance pass through it.
        /// </summary>
        public Verlet.CVerletObstacle AddObstacleBoxAllowInside(CPointBase pos, CPointBase size)
        {
            Verlet.CVerletObstacle obstacle = new Verlet.CVerletObstacle();

            Verlet.OBSTACLE_ATTRIBUTES attributes = Verlet.OBSTACLE_ATTRIBUTES.OBSTACLE_ALLOW_CREATE_INSIDE;

            obstacle.CreateBox(pos, size, attributes);

            m_obstacleList.Add(obstacle);

            return obstacle;
        }

        //-------------------------
        //  VERLET POINTS

        public CVerletPoint GetPoint(int pointId)
        {
            // Out-of-range IDs and freed slots both give null.
            if (pointId < 0 || m_pointList.Count <= pointId)
            {
                return null;
            }

            return m_pointList[pointId];
        }

        public CVerletConstraint GetConstraint(int pointID1, int pointID2, float distance)
        {
            // Linear search matching both IDs in the given order and the exact float distance; the
            // first match is returned.
            foreach (CVerletConstraint constraint in m_constraintList)
            {
                if (constraint != null
                   && constraint.PointID1 == pointID1
                   && constraint.PointID2 == pointID2
                   && constraint.Distance == distance)
                {
                    return constraint;
                }
            }

            return null;
        }

        public CVerletConstraint GetConstraint(CVerletConstraint findConstraint)
        {
            return GetConstraint(findConstraint.PointID1,
                                  findConstraint.PointID2,
                                  findConstraint.Distance);
        }

        public CVerletConstraint GetConstraint(int constraintId)
        {
            if (constraintId >= 0 && m_constraintList.Count > constraintId)
            {
                return m_constraintList[constraintId];
            }
            return null;
        }

        public int AddPoint(CPointBase p)
        {
            // The first freed slot is reused, so the new point takes a removed point's ID;
            // constraints still naming that ID would then act on the new point.
            for (int i = 0; i < m_pointList.Count; ++i)
            {
                if (m_pointList[i] == null)
                {
                    m_pointList[i] = new CVerletPoint(p, i);
                    return i;
                }
            }

            CVerletPoint nextPoint = new CVerletPoint(p, m_pointList.Count);
            m_pointList.Add(nextPoint);
            return m_pointList.Count - 1;
        }

        public int AddPoint(CVerletPoint point)
        {
            for (int i = 0; i < m_pointList.Count; ++i)
            {
                if (m_pointList[i] == null)
                {
                    // The caller's point has its ID overwritten to match the slot it lands in.
                    point.PointID = i;
                    m_pointList[i] = point;
                    return i;
                }
            }

            point.PointID = m_pointList.Count;
            m_pointList.Add(point);
            return m_pointList.Count - 1;
        }

        public int AddConstraint(int pointID1, int pointID2, float distance)
        {
            for (int i = 0; i < m_constraintList.Count; ++i)
            {
                if (m_constraintList[i] == null)
                {
                    m_constraintList[i] = new CVerletConstraint(pointID1, pointID2, distance);
                    return i;
                }
            }

            CVerletConstraint nextConstraint = new CVerletConstraint(pointID1, pointID2, distance);
            m_constraintList.Add(nextConstraint);
            return m_constraintList.Count - 1;
        }

        /// <summary>
        /// Rest distance and limit are the same value, so points closer than distance are pushed
        /// back out to it and farther ones are left alone.
        /// </summary>
        public int AddConstraintInvMinDistance(int pointID1, int pointID2, float distance)
        {
            for (int i = 0; i < m_constraintList.Count; ++i)
            {
                if (m_constraintList[i] == null)
                {
                    m_constraintList[i] = new CVerletConstraint(pointID1, pointID2, distance);
                    m_constraintList[i].Invisible = true;
                    m_constraintList[i].InvisibleMinDistance = distance;
                    return i;
                }
            }

            int currentConstraintListSize = m_constraintList.Count;
            CVerletConstraint nextConstraint = new CVerletConstraint(pointID1, pointID2, distance);
            nextConstraint.Invisible = true;
            nextConstraint.InvisibleMinDistance = distance;
            m_constraintList.Add(nextConstraint);

            return currentConstraintListSize;
        }

        /// <summary>
        /// Rest distance and limit are the same value, so points farther than distance are pulled
        /// back to it and closer ones are left alone.
        /// </summary>
        public int AddConstraintInvMaxDistance(int pointID1, int pointID2, float distance)
        {
            for (int i = 0; i < m_constraintList.Count; ++i)
            {
                if (m_constraintList[i] == null)
                {
                    m_constraintList[i] = new CVerletConstraint(pointID1, pointID2, distance);
                    m_constraintList[i].Invisible = true;
                    m_constraintList[i].InvisibleMaxDistance = distance;
                    return i;
                }
            }

            int currentConstraintListSize = m_constraintList.Count;
            CVerletConstraint nextConstraint = new CVerletConstraint(pointID1, pointID2, distance);
            nextConstraint.Invisible = true;
            nextConstraint.InvisibleMaxDistance = distance;
            m_constraintList.Add(nextConstraint);

            return currentConstraintListSize;
        }

        //-------------------------
        //  VERLET OBJECTS
        public void CreateStickmanSteveObject(float x, float y, float w, float h)
        {
            CVerletObjectRagdoll newStevenObject = new CVerletObjectRagdoll(this, "Ragdoll", m_hitActionFunction);
            newStevenObject.CreateRagdoll(x, y, w, h);
            m_objectList.Add(newStevenObject);
        }

        public void CreateStickmanSteveObject(float x, float y, float w, float h, float life)
        {
            // The suffix is the object count before adding, e.g. "Ragdoll2" for the third object;
            // it can repeat after objects are removed. SetCanDie is applied before the ragdoll is
            // built.
            CVerletObjectRagdoll newStevenObject = new CVerletObjectRagdoll(this, "Ragdoll" + m_objectList.Count, m_hitActionFunction);
            newStevenObject.SetCanDie(life);
            newStevenObject.CreateRagdoll(x, y, w, h);
            m_objectList.Add(newStevenObject);
        }

        //----------------------------
        //  REMOVE STUFF AT END OFF FRAME!
        public void RemoveConstraintFromList(CVerletConstraint constraint)
        {
            // List.Remove shifts every later constraint down one index, unlike
            // RemovePointsAndConstraintsFromList, which leaves null slots and keeps indexes
            // stable.
            m_constraintList.Remove(constraint);
        }

        /// <summary>
        /// Destroys and drops every object; obstacles stay, as do any points or constraints that
        /// Destroy leaves behind.
        /// </summary>
        public void RemovePointsAndContraints()
        {
            foreach(CVerletObject verletObj in m_objectList)
            {
                verletObj.Destroy();
            }

            m_objectList.Clear();
        }

        /// <summary>
        /// Constraints are matched by their two IDs and distance rather than by reference, points
        /// by PointID. Each match nulls its slot, so other IDs stay valid and the Add methods can
        /// reuse the slot; empty lists skip their half.
        /// </summary>
        public void RemovePointsAndConstraintsFromList(List<CVerletPoint> pointList, List<CVerletConstraint> constraintList)
        {
            int numberOfConstraintsToRemove = constraintList.Count;
            
            if (numberOfConstraintsToRemove > 0)
            {
                int constraintListSize = m_constraintList.Count;
    
                for (int i = 0; i < constraintListSize; ++i)
                {
                    if (m_constraintList[i] != null)
                    {
                        for (int r = 0; r < numberOfConstraintsToRemove; ++r)
                        {
                            if (constraintList[r] != null &&
                                m_constraintList[i].PointID1 == constraintList[r].PointID1 &&
                                m_constraintList[i].PointID2 == constraintList[r].PointID2 &&
                                m_constraintList[i].Distance == constraintList[r].Distance)
                            {
                                m_constraintList[i] = null;
                                break;
                            }
                        }
                    }
                }
            }

            int numberOfPointsToRemove = pointList.Count;
            
            if (numberOfPointsToRemove > 0)
            {
                for (int i = 0; i < m_pointList.Count; ++i)
                {
                    if (m_pointList[i] != null)
                    {
                        for (int r = 0; r < numberOfPointsToRemove; ++r)
                        {
                            if (pointList[r] != null &&
                                m_pointList[i].PointID == pointList[r].PointID)
                            {
                                m_pointList[i] = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void KillDeadObjects()
        {
            for (int i = 0; i < m_objectList.Count; ++i )
            {
                CVerletObject obj = m_objectList[i];
                
                CPointBase objCofM = obj.GetDebugCenterOfMass();
                // Objects whose centre of mass leaves x 10..790, y 10..590 are killed, and the
                // dead check follows in the same pass.
                if (objCofM.y > 590.0f || objCofM.y < 10.0f || objCofM.x < 10.0f || objCofM.x > 790.0f)
                {
                    obj.Kill();
                }

                if (obj.HasDied())
                {
                    // Deaths inside a safe zone are not counted.
                    if (!obj.IsInSafeZone)
                    {
                        Epings.PlayerInteraction.Instance.LevelFinishEpingsDied += 1;
                    }
                    obj.Destroy();
                    obj = null;
                    m_objectList.RemoveAt(i);
                    // Stepping back keeps the next object from being skipped after RemoveAt shifts
                    // the list: removing index 1 of three moves the third to index 1, which is
                    // visited next.
                    --i;
                }
            }
        }

        public List<CVerletObject> GetObjectList()
        {
            return m_objectList;
        }

        public int GetNumObjects()
        {
            return m_objectList.Count;
        }

        public int GetNumPoints()
        {
            return m_pointList.Count;
        }

        public int GetNumConstraints()
        {
            return m_constraintList.Count;
        }
    }
}
