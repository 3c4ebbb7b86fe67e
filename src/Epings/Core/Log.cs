/*
 * Static Write and WriteLine calls forward text to one lazily created shared Log, whose private
 * write methods have empty bodies, so nothing is output.
 */
namespace Epings.Core
{
    public class Log
    {
        private static Log _Instance;

        public Log()
        {            
        }

        private static Log Instance {
            get {
                // Created on the first Write or WriteLine call, then reused by every later call.
                if (_Instance == null) {
                    _Instance = new Log();
                }

                return _Instance;
            }
        }

        private void InternalWrite(string text)
        {
        }

        private void InternalWriteLine(string text)
        {
        }

        #region public static methods

        public static void Write(string text)
        {
            Instance.InternalWrite(text);
        }

        public static void WriteLine(string text)
        {
            Instance.InternalWriteLine(text);
        }

        #endregion
    } /* class Log */
} /* namespace Epings.Core */
