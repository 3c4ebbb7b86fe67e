namespace Fenlenia.Verlet
{
    /// <summary>
	/// The set of different attributes/settings that a collision obstacle may have.
	/// </summary>
	public enum OBSTACLE_ATTRIBUTES
    {    
	    OBSTACLE_NONE					=	0,			///< No special attributes; normal obstacle.
	    OBSTACLE_STATIC					=	1 << 0,		///< This obstacle is static; it never moves.
	    OBSTACLE_DYNAMIC				= 	1 << 1,		///< This obstacle is dynamic; it may move during the game.
	    OBSTACLE_MOVABLE				=	1 << 2,		///< This obstacle may be moved by the player (drastically changes it's behavior and usefulness).
	    OBSTACLE_HIDDEN					=	1 << 3,		///< This obstacle cannot be viewed by the player.
	    OBSTACLE_VISIBLE				= 	1 << 4,		///< This obstacle can be viewed by the player.
	    OBSTACLE_INVERT					=	1 << 5,		///< This obstacle should be inverted. For circle's this means to use "compliment functionality". For obstacles, this marks them as invalid for custom levels and rotators (both would cause an infinite loop).
	    OBSTACLE_ROTATOR    			= 	1 << 6,		///< This obstacle is a rotator; it will rotate.
	    OBSTACLE_ROT_CLOCKWISE			=	1 << 7,		///< This obstacle rotates clockwise.
	    OBSTACLE_ROT_ANTICLOCKWISE		= 	1 << 8,		///< This obstacle rotates anti-clockwise.

        /// <summary>
        /// Bit 9 is used by OBSTACLE_STICK.
        /// </summary>
        OBSTACLE_STICK                  = 1 << 9,

        OBSTACLE_ALLOW_CREATE_INSIDE    = 1 << 10,      ////< An extended use should be assigned. This obstacle is marked as walkable, and does not contain walls. At the very least, this obstacle must be hidden. This data also must be stored in the xml file per level for scoring and download reasons.
	    OBSTACLE_USER_PLACED			= 1 << 11,		///< This obstacle was placed by the user, and it is not normal for existing in a level xml file and is just placed their for reference. 
	    OBSTACLE_VERTICAL				= 1 << 12,		///< This obstacle stands upright in the level; plain circles and boxes get it.
	    OBSTACLE_COLLIDABLE				= 1 << 13,		///< Objects collide with this obstacle.
	    OBSTACLE_DEFAULT				= OBSTACLE_STATIC | OBSTACLE_VISIBLE,	///< A level's obstacle: static and drawn.
    }
}
