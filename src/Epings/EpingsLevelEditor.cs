using System.Windows.Forms;

namespace Epings
{
    /// <summary>
    /// The level editor.
    /// </summary>
    public class EpingsLevelEditor : Form
    {
        public void Run()
        {
        }
    }
}
