using Epings.Strings;

namespace Epings.Core
{
    /// <summary>
    /// Looks up the game's texts in the string table (Strings/StringResource.resx).
    /// </summary>
    public class StringHelper
    {
        public static string Get(string key)
        {
            return StringResource.ResourceManager.GetString(key, StringResource.Culture);
        }
    }
}
