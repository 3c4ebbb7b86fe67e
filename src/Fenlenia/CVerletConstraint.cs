namespace Fenlenia
{
    /// <summary>
    /// A link between two points of a verlet object that keeps them about Distance apart.
    /// </summary>
    public class CVerletConstraint
    {
        #region Members

        // Constructor.
        public CVerletConstraint(int pointID1, int pointID2, float distance)
        {
            PointID1 = pointID1;
            PointID2 = pointID2;
            Distance = distance;
            // All the invisibility limits start at zero and are only meaningful when Invisible is
            // set.
            Invisible = false;
            InvisibleMinDistance = 0.0f;
            InvisibleMaxDistance = 0.0f;
            InvisibleMinAngle = 0.0f;
            InvisibleMaxAngle = 0.0f;
        }

        // Indicies of the attached points.
        public int PointID1;
        public int PointID2;

        // Distance between the two points.
        public float Distance;

        /// <summary>
        ///     Visbility &amp; randomness, this stuff is really messy at the moment.
        /// </summary>
        public bool Invisible;

        public float InvisibleMinDistance;
        public float InvisibleMaxDistance;
        public float InvisibleMinAngle;
        public float InvisibleMaxAngle;

        #endregion
    }
}
