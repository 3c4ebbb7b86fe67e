namespace Fenlenia
{
    /// <summary>
    /// The set of different point classifications.<br />
    /// Points can be contained within a circle, or a polygon<br />
    /// or multiple circles or polygons. 
    /// </summary>
    public enum POINT_CLASSIFICATION
    {
        NONE = 0,               ///<Classification is completely undefined.
        INTERSECTING,           ///<The point intersects the perimeter of an object. (circle, polygon, and so on) 
        INSIDE,                 ///<The point is within the perimeter of whatever container it is found.
        OUTSIDE,                ///<The point is outside the perimeter of whatever container it is found.
    }
}
