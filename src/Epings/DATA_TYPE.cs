namespace Epings
{
    /// <summary>
    /// The set of different types of data that may be found inside of an xml file for this game.
    /// </summary>
    public enum DATA_TYPE
    {
        DT_BOOL = 0,
        DT_INTEGER,
        DT_FLOAT,
        DT_STRING,
        DT_VECTOR2,
    }
}
