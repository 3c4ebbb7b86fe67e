namespace Fenlenia.Verlet
{
    /// <summary>
	/// The set of different obstacle types that an obstacle may be.
	/// </summary>
	public enum OBSTACLE_TYPE
	{
	    OBSTACLE_NONE=0,				///< This obstacle is of no relevant type; it's type cannot be described by this esoteric naming system.
	    OBSTACLE_POINT,					///< This obstacle is a point, which has no length or width, it is just a... point.
	    OBSTACLE_LINE,					///< This obstacle is aline, which has a length, but no width.
	    OBSTACLE_CIRCLE,				///< This obstacle is a circle, which has a width; circle's cannot be compounded.
	    /// <summary>
	    /// Boxes carry an orientation, unlike the other shapes.
	    /// </summary>
	    OBSTACLE_BOX,					///< This obstacle is an oriented bounding box; it has a length, width, and orientation. To be used as a compoundable obstacle.
	    OBSTACLE_MAX,					///< Dummy to allow for gui and level editor tabbing.
	    OBSTACLE_NOT_INITIALIZED = OBSTACLE_NONE,	///< The type of an obstacle that has not been created yet.
	}
}
