/*
 * Groups a level set's name, description, rating, authentication flag, download URL and list of
 * levels as plain settable properties with no checks; levels stays null until assigned.
 */
using System.Collections.Generic;

namespace Epings
{
    /// <summary>
    /// A simple generic class to wrap different level sets.
    /// </summary>
    public class Levelset
    {
        public string name
        {
            set;
            get;
        }

        public string description
        {
            set;
            get;
        }

        public int rating
        {
            set;
            get;
        }

        public bool authenticated
        {
            set;
            get;
        }

        public string downloadUrl
        {
            set;
            get;
        }

        public List<Level> levels
        {
            set;
            get;
        }
    }
}
