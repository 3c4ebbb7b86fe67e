/*
 * Hosts a WinForms WebBrowser on a parent form at a fixed position and size, filled with inline
 * HTML and started hidden. Callers toggle it with Show and Hide and release it with Clear.
 */
using System.Windows.Forms;
using System.Drawing;

using Fenlenia;

namespace Epings.GUI
{
    public class InGameWebBrowser
    {
        private string m_browserName;
        private CPointBase m_position;
        private CPointBase m_size;
        private string m_url;
        private WebBrowser m_browser;

        public InGameWebBrowser(Form parent, string name, CPointBase pos, CPointBase size, string url)
        {
            m_browserName = name;
            m_position = pos;
            m_size = size;
            m_url = url;

            SetupBrowser(parent);
        }

        private void SetupBrowser(Form parent)
        {
            m_browser = new WebBrowser();
            m_browser.Location = new Point((int)m_position.x, (int)m_position.y);
            m_browser.Size = new Size((int)m_size.x, (int)m_size.y);
            // Navigation is turned off, so links in the inline page do not move the control to
            // another page.
            m_browser.AllowNavigation = false;
            m_browser.DocumentText = "<html><body><h1>Test</h1><p>This is the body of the page.</p></body></html>";
            
            // Suspending layout around the Add makes the form lay out once, with the control
            // already in place.
            parent.SuspendLayout();
            parent.Controls.Add(m_browser);
            parent.ResumeLayout();

            Hide();
        }

        public void Show()
        {
            m_browser.Visible = true;
        }

        public void Hide()
        {
            m_browser.Visible = false;
        }

        /// <summary>
        /// Show and Hide use the control without a null check, so call them only before Clear.
        /// </summary>
        public void Clear()
        {
            if (m_browser != null)
            {
                m_browser.Dispose();
                m_browser = null;
            }
        }
    }
}
