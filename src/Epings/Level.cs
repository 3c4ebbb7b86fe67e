/*
 * Holds a level's name, description and thumbnail image as settable properties.
 */
using System.Drawing;

namespace Epings
{
    public class Level
    {
        public string name { get; set; }
        public string description { get; set; }
        public Image thumb { get; set; }
    }
}
