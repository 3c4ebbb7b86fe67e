using Fenlenia;
using System.Drawing;

namespace Epings.GUI
{
    /// <summary>
    /// A web address drawn as text, hit-tested like a Button; a press opens the address with the
    /// desktop's browser.
    /// </summary>
    public class Hyperlink
    {
        private string m_url;
        private BUTTON_STATE m_state;
        private CPointBase m_pos;
        private CPointBase m_colPos;
        private CPointBase m_size;
        private Font m_font;
        private Color m_colorNormal = Color.Yellow;
        private Color m_colorMouseOver = Color.White;

        public Hyperlink(string url, CPointBase pos, float textWidth, int fontHeight)
        {
            m_url = url;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_font = new Font("Agency FB", fontHeight, FontStyle.Underline);
        }

        public void Draw(Graphics g)
        {
            CFenleniaRenderUtil.SaveFontState();
            CFenleniaRenderUtil.SetTextFont(m_font);
            CFenleniaRenderUtil.DrawString(g, m_pos, m_url, m_state == BUTTON_STATE.BS_NORMAL ? m_colorNormal : m_colorMouseOver);
            CFenleniaRenderUtil.RestoreFontState();
        }

        public BUTTON_STATE UpdateWithMouse(CPointBase mousePos, bool mousePressed)
        {
            if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, m_colPos, m_size) != POINT_CLASSIFICATION.INSIDE)
            {
                m_state = BUTTON_STATE.BS_NORMAL;
                return m_state;
            }
            if (mousePressed)
            {
                Patcher.OpenUrlInNewProcess(m_url);
                SoundManager.Instance().PlaySoundNow("./sfx/mouse_over.ogg");
                m_state = BUTTON_STATE.BS_NORMAL;
                return BUTTON_STATE.BS_MOUSEDOWN;
            }
            if (m_state != BUTTON_STATE.BS_MOUSEOVER)
            {
                m_state = BUTTON_STATE.BS_MOUSEOVER;
                SoundManager.Instance().PlaySoundNow("./sfx/level_up.ogg");
            }
            return m_state;
        }
    }
}
