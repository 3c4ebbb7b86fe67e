/*
 * Static drawing helpers that draw onto a Graphics passed in by the caller on each call. Every
 * text call shares static state: the current font, the current brush, a stack of saved fonts and a
 * cache of fonts keyed by name and size. SetTextFont and SetTextBrush change what later text calls
 * use, and SaveFontState and RestoreFontState bracket a temporary font change. Overloads that take
 * a colour create a pen or brush for that one call and dispose it. Overloads that take a pen or
 * brush use the caller's object and leave it alone.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Fenlenia
{
    /// <summary>
    /// Static GDI+ drawing helpers. Text uses a current font and brush that callers set, save and
    /// restore. Rectangles drawn with a pen, circles and images are placed by their centre; filled
    /// rectangles of one colour or brush, and text, by their top-left corner.
    /// </summary>
    public class CFenleniaRenderUtil
    {
        /// <summary>
        /// This default font is not in m_fontCache, so a later SetTextFont("Arial", 10) creates and
        /// caches a separate instance.
        /// </summary>
        private static Font m_textFont = new Font("Arial", 10);
        /// <summary>
        /// The default colour for text overloads that take no colour; SetTextBrush replaces this
        /// object rather than changing its colour.
        /// </summary>
        private static SolidBrush m_textBrush = new SolidBrush(Color.Yellow);
        /// <summary>
        /// RestoreFontState pops the most recent entry, so nested saves unwind in reverse order.
        /// </summary>
        private static Stack<Font> m_fontStack = new Stack<Font>();
        /// <summary>
        /// Entries are only ever added, so every distinct name and size stays alive for the rest of
        /// the process.
        /// </summary>
        private static Dictionary<string, Font> m_fontCache = new Dictionary<string, Font>();

        /// <summary>
        /// Callers set their font on every draw, so each name and size is created once and kept.
        /// </summary>
        public static void SetTextFont(string fontName, float fontHeight)
        {
            // ("Arial", 12) gives "Arial/12". The float is formatted with the current culture, so
            // 10.5 gives "Arial/10.5" or "Arial/10,5" depending on culture.
            string key = fontName + "/" + fontHeight;
            // TryGetValue writes straight into m_textFont and sets it to null on a miss; the block
            // below replaces that null before anything can draw with it.
            if (!m_fontCache.TryGetValue(key, out m_textFont))
            {
                m_textFont = new Font(fontName, fontHeight);
                m_fontCache.Add(key, m_textFont);
            }
        }

        /// <summary>
        /// The font is used as given and is not added to m_fontCache.
        /// </summary>
        public static void SetTextFont(Font font)
        {
            m_textFont = font;
        }

        public static Font GetTextFont()
        {
            return m_textFont;
        }

        public static void SetTextBrush(Color color)
        {
            // A new brush is made only when the colour differs, so setting the same colour on
            // every frame allocates nothing.
            if (m_textBrush.Color != color)
            {
                m_textBrush = new SolidBrush(color);
            }
        }

        public static void SaveFontState()
        {
            // Every save needs a matching RestoreFontState, otherwise the stack keeps growing.
            m_fontStack.Push(m_textFont);
        }

        public static void RestoreFontState()
        {
            // Restoring with an empty stack does nothing and keeps the current font.
            if (m_fontStack.Count > 0)
            {
                m_textFont = m_fontStack.Pop();
            }
        }

        public static void DrawString(Graphics g, CPointBase pos, string text)
        {
            g.DrawString(text, m_textFont, m_textBrush, pos.x, pos.y);
        }

        /// <summary>
        /// The colour applies only to this call; the current brush set by SetTextBrush is
        /// unchanged.
        /// </summary>
        public static void DrawString(Graphics g, CPointBase pos, string text, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, m_textFont, brush, pos.x, pos.y);
            }
        }

        /// <summary>
        /// Wraps the text inside the rectangle whose top-left corner is pos.
        /// </summary>
        public static void DrawString(Graphics g, CPointBase pos, CPointBase size, string text, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, m_textFont, brush, new RectangleF(pos.x, pos.y, size.x, size.y));
            }
        }

        /// <summary>
        /// The text ends at pos.x.
        /// </summary>
        public static void DrawStringRightAlign(Graphics g, CPointBase pos, string text)
        {
            DrawStringRightAlign(g, pos, text, m_textBrush);
        }

        public static void DrawStringRightAlign(Graphics g, CPointBase pos, string text, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                DrawStringRightAlign(g, pos, text, brush);
            }
        }

        private static void DrawStringRightAlign(Graphics g, CPointBase pos, string text, Brush brush)
        {
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Far;
                // With Far alignment and a point origin, left-to-right text ends at pos.x. For
                // example, text 50 wide at pos.x 200 spans 150 to 200.
                g.DrawString(text, m_textFont, brush, pos.x, pos.y, format);
            }
        }

        public static void DrawCircle(Graphics g, CPointBase centre, float diameter, Color color)
        {
            DrawCircle(g, centre, diameter, color, 1.0f);
        }

        public static void DrawCircle(Graphics g, CPointBase centre, float diameter, Color color, float width)
        {
            using (Pen pen = new Pen(color, width))
            {
                // Turns the centre and diameter into a bounding box: centre (100, 50) with
                // diameter 20 gives a box starting at (90, 40), 20 wide and 20 high.
                g.DrawEllipse(pen, centre.x - diameter * 0.5f, centre.y - diameter * 0.5f, diameter, diameter);
            }
        }

        /// <summary>
        /// The pen is the caller's own, so none is created or disposed here; the ref parameters are
        /// only read.
        /// </summary>
        public static void DrawLine(ref Graphics g, ref CPointBase start, ref CPointBase end, ref Pen pen)
        {
            g.DrawLine(pen, start.x, start.y, end.x, end.y);
        }

        public static void DrawLine(Graphics g, CPointBase start, CPointBase end, Color color)
        {
            DrawLine(g, start, end, color, 1.0f);
        }

        public static void DrawLine(Graphics g, CPointBase start, CPointBase end, Color color, float width)
        {
            using (Pen pen = new Pen(color, width))
            {
                g.DrawLine(pen, start.x, start.y, end.x, end.y);
            }
        }

        public static void DrawRectangle(Graphics g, CPointBase centre, CPointBase size, Pen pen)
        {
            // The centre is shifted by half the size: centre (100, 100) with size (40, 20) gives a
            // corner at (80, 90).
            g.DrawRectangle(pen, centre.x - size.x * 0.5f, centre.y - size.y * 0.5f, size.x, size.y);
        }

        public static void FillRectangle(Graphics g, CPointBase topLeft, CPointBase size, Brush brush)
        {
            // Unlike DrawRectangle, the position here is the top-left corner, and the caller's
            // brush is not disposed.
            g.FillRectangle(brush, topLeft.x, topLeft.y, size.x, size.y);
        }

        public static void FillRectangle(Graphics g, CPointBase topLeft, CPointBase size, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                FillRectangle(g, topLeft, size, brush);
            }
        }

        /// <summary>
        /// A vertical gradient from the first colour at the top to the second at the bottom.
        /// </summary>
        public static void FillRectangle(Graphics g, CPointBase centre, CPointBase size, Color top, Color bottom)
        {
            // Uses CPointBase arithmetic to reach the same corner as DrawRectangle. The gradient
            // spans exactly the filled rectangle, so the top colour sits on the top edge and the
            // bottom colour on the bottom edge.
            CPointBase topLeft = centre - size * 0.5f;
            RectangleF rect = new RectangleF(topLeft.x, topLeft.y, size.x, size.y);
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, top, bottom, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rect);
            }
        }

        public static void DrawImage(Graphics g, Image image, CPointBase centre, CPointBase size)
        {
            // The image is stretched to size and centred on centre.
            g.DrawImage(image, centre.x - size.x * 0.5f, centre.y - size.y * 0.5f, size.x, size.y);
        }

        /// <summary>
        /// Draws the image unscaled at pos, its top-left corner.
        /// </summary>
        public static void DrawImageFast(Graphics g, Image image, CPointBase pos)
        {
            // The coordinates are truncated toward zero (10.7 gives 10, -0.5 gives 0). The drawn
            // size comes from the image itself, not from a size argument.
            g.DrawImageUnscaled(image, (int)pos.x, (int)pos.y);
        }
    }
}
