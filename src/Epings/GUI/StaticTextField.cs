/*
 * Draws one boxed label on a Graphics surface: a hatched border with a drop shadow, optional
 * shadowed text and an optional bitmap, all placed from a position and size fixed at construction.
 * Each constructor calls Init first to build the two border pens, derives the shadow and border
 * points from the position and size, and builds the font last so a custom height is already in
 * place. Draw reads this state every frame, UpdateText, UpdateThumb, Hide and Show change it
 * between frames, and Dispose releases the pens and font.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.Contracts;
using Fenlenia;

namespace Epings.GUI
{
	public class StaticTextField 
	{
        /// <summary>
        /// When true, Draw returns at once; only Hide and Show change it, and it starts false.
        /// </summary>
        bool mHidden;

        string m_textFieldName;
	    Fenlenia.CPointBase	m_position;
	    Fenlenia.CPointBase	m_size;
	    /// <summary>
	    /// Text shadow origin: the position moved 2 units right and down.
	    /// </summary>
	    Fenlenia.CPointBase	m_shadowPos;
	    /// <summary>
	    /// Border origin at the field's midpoint lifted by 2, e.g. position (100,50) and size
	    /// (80,20) give (140,58).
	    /// </summary>
	    Fenlenia.CPointBase	m_borderPos;
	    /// <summary>
	    /// Border shadow origin 2 right and down of the border point, (142,60) in the example
	    /// above.
	    /// </summary>
	    Fenlenia.CPointBase	m_borderShadowPos;
        string              m_text;
        /// <summary>
        /// Drawn at the field's midpoint; held by reference and never disposed by this class, so
        /// the caller keeps ownership of the bitmap.
        /// </summary>
        Bitmap              m_thumb;

	    Font	        m_font;

        Pen             m_borderPen;
	    Pen				m_borderShadowPen;

        /// <summary>
        /// Field initialisers run before any constructor body, so Init sees this width and the
        /// colours below when it builds both pens.
        /// </summary>
        int             m_borderSize = 2;
        Color           m_colorNormal = Color.Yellow;
        /// <summary>
        /// Black at alpha 192 of 255, so both the border shadow and the text shadow let the
        /// background partly show through.
        /// </summary>
        Color           m_colorShadow = Color.FromArgb(192, Color.Black);

        string          m_fontName = "Arial";
        int             m_fontHeight = 16;

        //----------------------------------------------------------
        public StaticTextField(string textFieldName)
        {
            Init();

            m_textFieldName = textFieldName;
            
            // With position and size left null, Draw returns without drawing anything for a field
            // built this way.
            m_position = null;
            m_size = null;
            m_shadowPos = null;
            m_borderPos = null;

            m_text = string.Empty;
            m_thumb = null;

            m_font = new Font(m_fontName, m_fontHeight);
        }

        //----------------------------------------------------------
        public StaticTextField(string textFieldName, Fenlenia.CPointBase position, Fenlenia.CPointBase size)
        {
            Init();

            m_textFieldName = textFieldName;

            // New points are built from the coordinates, so later changes to the caller's objects
            // do not move the field.
            m_position = new Fenlenia.CPointBase(position.x, position.y);
            m_size = new Fenlenia.CPointBase(size.x, size.y);
            m_shadowPos = new Fenlenia.CPointBase(position.x + 2.0f, position.y + 2.0f);
            m_borderPos = new Fenlenia.CPointBase(position.x + (size.x * 0.5f), position.y + (size.y * 0.5f) - 2.0f);
            m_borderShadowPos = new Fenlenia.CPointBase(m_borderPos.x + 2.0f, m_borderPos.y + 2.0f);

            m_text = string.Empty;
            m_thumb = null;

            m_font = new Font(m_fontName, m_fontHeight);
        }

        //----------------------------------------------------------
        public StaticTextField(string textFieldName, Fenlenia.CPointBase position, Fenlenia.CPointBase size, string text)
        {
            Init();

            m_textFieldName = textFieldName;

            m_position = new Fenlenia.CPointBase(position.x, position.y);
            m_size = new Fenlenia.CPointBase(size.x, size.y);
            m_shadowPos = new Fenlenia.CPointBase(position.x + 2.0f, position.y + 2.0f);
            m_borderPos = new Fenlenia.CPointBase(position.x + (size.x * 0.5f), position.y + (size.y * 0.5f) - 2.0f);
            m_borderShadowPos = new Fenlenia.CPointBase(m_borderPos.x + 2.0f, m_borderPos.y + 2.0f);
            
            m_text = text;
            m_thumb = null;

            m_font = new Font(m_fontName, m_fontHeight);
        }

        //----------------------------------------------------------
        public StaticTextField(string textFieldName, Fenlenia.CPointBase position, Fenlenia.CPointBase size, string text, int fontHeight)
        {
            Init();

            m_textFieldName = textFieldName;

            m_position = new Fenlenia.CPointBase(position.x, position.y);
            m_size = new Fenlenia.CPointBase(size.x, size.y);
            m_shadowPos = new Fenlenia.CPointBase(position.x + 2.0f, position.y + 2.0f);
            m_borderPos = new Fenlenia.CPointBase(position.x + (size.x * 0.5f), position.y + (size.y * 0.5f) - 2.0f);
            m_borderShadowPos = new Fenlenia.CPointBase(m_borderPos.x + 2.0f, m_borderPos.y + 2.0f);

            m_text = text;
            m_thumb = null;
            // Assigned before the Font is built below; if it came after, the font would keep the
            // default height of 16.
            m_fontHeight = fontHeight;

            m_font = new Font(m_fontName, m_fontHeight);
        }

        //----------------------------------------------------------
        private void Init()
        {
            // A pen keeps its own copy of the brush, so the brushes are released at once.
            using (HatchBrush borderBrush = new HatchBrush(HatchStyle.NarrowHorizontal, m_colorNormal))
            using (HatchBrush borderShadowBrush = new HatchBrush(HatchStyle.NarrowHorizontal, m_colorShadow))
            {
                m_borderPen = new Pen(borderBrush, m_borderSize);
                m_borderShadowPen = new Pen(borderShadowBrush, m_borderSize);
            }
        }

        //----------------------------------------------------------
        public void Dispose()
        {
            // Call at most once: the pens and font are nulled here and a second call would
            // dereference them. The thumb reference is dropped, not disposed.
            m_textFieldName = string.Empty;
            
            m_borderPen.Dispose();
            m_borderPen = null;
            m_borderShadowPen.Dispose();
            m_borderShadowPen = null;

            m_position = null;
            m_size = null;
            m_shadowPos = null;
            m_borderPos = null;
            
            m_text = string.Empty;

            m_font.Dispose();
            m_font = null;

            m_thumb = null;
        }

        //----------------------------------------------------------
        public void Draw(Graphics g)
        {
            // Returns when hidden, when position or size is missing, when there is neither text
            // nor thumb, or when the font is gone as after Dispose. The && binds tighter than ||,
            // so the font test stands on its own.
            if (mHidden
                    ||
                m_position == null || m_size == null
                    ||
                (m_text == string.Empty && m_thumb == null || m_font == null))
            {
                return;
            }

            // Shadow first so the border drawn next lands on top of it; the text below uses the
            // same shadow-then-main order.
            if (m_borderShadowPos != null)
            {
                CFenleniaRenderUtil.DrawRectangle(g, m_borderShadowPos, m_size, m_borderShadowPen);
            }

            if (m_borderPos != null)
            {
                CFenleniaRenderUtil.DrawRectangle(g, m_borderPos, m_size, m_borderPen);
            }

            if (m_text != string.Empty && m_font != null)
            {
                // The text font is set between a save and a restore on the render utility, so it
                // applies only to the two strings drawn here.
                CFenleniaRenderUtil.SaveFontState();
                CFenleniaRenderUtil.SetTextFont(m_font);

                if (m_shadowPos != null)
                {
                    CFenleniaRenderUtil.DrawString(g, m_shadowPos, m_size, m_text, m_colorShadow);
                }

                CFenleniaRenderUtil.DrawString(g, m_position, m_size, m_text, m_colorNormal);

                CFenleniaRenderUtil.RestoreFontState();
            }

            if (m_thumb != null)
            {
                // Drawn last, over the text, at the field's midpoint: position (100,50) and size
                // (80,20) give (140,60).
                CFenleniaRenderUtil.DrawImage(g, m_thumb, m_position + (m_size * 0.5f), m_size);
            }
        }

        //----------------------------------------------------------
        public string GetTextFieldName()
        {
            return m_textFieldName;
        }

        //----------------------------------------------------------
        public void UpdateText(string text)
        {
            // An empty string suppresses the text; with no thumb set either, Draw draws nothing,
            // not even the border.
            m_text = text;
        }

        //----------------------------------------------------------
        public void UpdateThumb(Bitmap thumb)
        {
            // Passing null removes the thumbnail from drawing.
            m_thumb = thumb;
        }
        
        //----------------------------------------------------------
        public void Hide()
        {
            mHidden = true;
        }

        //----------------------------------------------------------
        public void Show()
        {
            mHidden = false;
        }
	}
}
