namespace Fenlenia
{
    /// <summary>
    /// Point used in verlet physics
    /// </summary>
    public class CVerletPoint
    {
        // Position
        public CPointBase Position;
        /// <summary>
        /// Verlet keeps the previous position instead of a velocity; the difference between the two
        /// is the implied motion per step.
        /// </summary>
        public CPointBase LastPosition;
        // Velocity not needed since we are using Verlet
        // Acceleration for external forces
        public CPointBase Acceleration;

        // A reference ID for the point
        public int PointID;
        // For winch and spring attachment physics (Anchored)
        public bool IsPinned;
        public int PinnedPointID;
        // Reflection
        private float BounceBias = 0.5f;

        // Temp variables
        private CPointBase _tmpVel = new CPointBase();
        private CPointBase _tmpR = new CPointBase();
        private CPointBase _tmpUpdatePos = new CPointBase();


        public CVerletPoint()
        {
            Position = new CPointBase();
            LastPosition = new CPointBase();
            Acceleration = new CPointBase();
            PointID = -1;
            IsPinned = false;
            PinnedPointID = -1;
        }

        public CVerletPoint(CPointBase position,int  pointID)
        {
            Position = new CPointBase(position);
            LastPosition = new CPointBase(position);
            Acceleration = new CPointBase();
            PointID = pointID;
            IsPinned = false;
            PinnedPointID = -1;
        }

        public CVerletPoint(CVerletPoint point)
        {
            Position = point.Position.Clone();
            LastPosition = point.LastPosition.Clone();
            Acceleration = point.Acceleration.Clone();
            PointID = point.PointID;
            IsPinned = point.IsPinned;
            PinnedPointID = point.PinnedPointID;
        }

        /// <summary>
        /// Moves by an offset; the old position becomes LastPosition, which sets the implied
        /// velocity for the next step.
        /// </summary>
        public void Update(float x, float y)
        {
            // Save Current
            LastPosition.x = Position.x;
            LastPosition.y = Position.y;

            // Update Verlet
            Position.x = Position.x + x;
            Position.y = Position.y + y;
            // Acceleration is cleared after each step, so forces must be added again every frame.
            Acceleration = CPointBase.ZERO;
        }

        public void UpdateExact(float x, float y)
        {
            // Save Current
            LastPosition.x = Position.x;
            LastPosition.y = Position.y;

            // Update Verlet
            Position.x = x;
            Position.y = y;
            Acceleration = CPointBase.ZERO;
        }
        public void Reflect(CPointBase normal)
        {
            // Clean up used for winch
            if (LastPosition.IsZero())
            {
                LastPosition = Position.Clone();
            }
            // V = P-P0			velocity
            _tmpVel = LastPosition - Position;
            // R = 2*N*(N.V) - V	reflection
            _tmpR = normal * 2.0f * CPointBase.DotProduct(normal, _tmpVel) - _tmpVel;
            // P+=(1.f+e)*|0.5*pV|	update position
            _tmpUpdatePos = Position + _tmpR * BounceBias;
            //update the point
            UpdateExact(_tmpUpdatePos.x, _tmpUpdatePos.y);
        }


        public void AddAcceleration(CPointBase acc)
        {
            Acceleration += acc;
        }
    }
}
