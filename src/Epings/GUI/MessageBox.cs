/*
 * Draws a text panel with a hatched border, drop shadows and up to two buttons, and passes mouse
 * input and keyboard selections on to those buttons. Each constructor first calls Init, which
 * builds the border pens and a default font and clears the geometry, then stores copies of the
 * position and size and derives the text shadow origin, the box centre and the centre of its
 * shadow. Constructors with callbacks also lay out one button or a pair along the bottom edge,
 * labelled from the string table. Dispose releases the pens, font and any buttons.
 */
namespace Epings.GUI {
    using Fenlenia;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;

    public class MessageBox {
        /// <summary>
        /// Offset applied on both axes from each item to its shadow.
        /// </summary>
        private const float _shadowOffset = 2f;
        private Button m_leftButton;
        private Button m_rightButton;
        /// <summary>
        /// Read only by Init when it builds the pens, so the border width is fixed once the box is
        /// constructed.
        /// </summary>
        private int m_borderSize = 2;
        private Pen m_borderPen;
        private Pen m_borderShadowPen;
        private CPointBase m_position;
        private CPointBase m_size;
        private CPointBase m_shadowPos;
        /// <summary>
        /// Centre of the box, lifted 2 above the true centre; the fill, the border and the border
        /// shadow are all placed from it.
        /// </summary>
        private CPointBase m_borderPos;
        private CPointBase m_borderShadowPos;
        /// <summary>
        /// An empty string makes Draw skip the whole box, buttons included.
        /// </summary>
        private string m_text;
        private Color m_colorNormal = Color.Yellow;
        /// <summary>
        /// Black at alpha 192 of 255, shared by the text shadow and the border shadow hatch.
        /// </summary>
        private Color m_colorShadow = Color.FromArgb(192, Color.Black);
        private Color m_colorBackground = Color.Black;
        private string m_fontName = "Arial";
        private int m_fontHeight = 16;
        private Font m_font;

        /// <summary>
        /// Leaves position, size and text unset, so Draw renders nothing.
        /// </summary>
        public MessageBox() {
            this.Init();
        }

        public MessageBox(CPointBase position, CPointBase size) {
            this.Init();
            // Fresh points are built, so later changes to the caller's points do not move the box.
            this.m_position = new CPointBase(position.x, position.y);
            this.m_size = new CPointBase(size.x, size.y);
            this.m_shadowPos = new CPointBase(position.x + _shadowOffset, position.y + _shadowOffset);
            // Example: position (100,50) and size (200,80) give a border centre of (200,88), its
            // shadow at (202,90) and the text shadow at (102,52).
            this.m_borderPos = new CPointBase(position.x + (size.x * 0.5f), (position.y + (size.y * 0.5f)) - 2f);
            this.m_borderShadowPos = new CPointBase(this.m_borderPos.x + _shadowOffset, this.m_borderPos.y + _shadowOffset);
        }

        public MessageBox(CPointBase position, CPointBase size, string text) {
            this.Init();
            this.m_position = new CPointBase(position.x, position.y);
            this.m_size = new CPointBase(size.x, size.y);
            this.m_shadowPos = new CPointBase(position.x + _shadowOffset, position.y + _shadowOffset);
            this.m_borderPos = new CPointBase(position.x + (size.x * 0.5f), (position.y + (size.y * 0.5f)) - 2f);
            this.m_borderShadowPos = new CPointBase(this.m_borderPos.x + _shadowOffset, this.m_borderPos.y + _shadowOffset);
            this.m_text = text;
        }

        /// <summary>
        /// Init has already built a font at the default height, so this constructor releases it and
        /// builds one at the requested height.
        /// </summary>
        public MessageBox(CPointBase position, CPointBase size, string text, int fontHeight) {
            this.Init();
            this.m_position = new CPointBase(position.x, position.y);
            this.m_size = new CPointBase(size.x, size.y);
            this.m_shadowPos = new CPointBase(position.x + _shadowOffset, position.y + _shadowOffset);
            this.m_borderPos = new CPointBase(position.x + (size.x * 0.5f), (position.y + (size.y * 0.5f)) - 2f);
            this.m_borderShadowPos = new CPointBase(this.m_borderPos.x + _shadowOffset, this.m_borderPos.y + _shadowOffset);
            this.m_text = text;
            this.m_fontHeight = fontHeight;
            this.m_font.Dispose();
            this.m_font = new Font(this.m_fontName, this.m_fontHeight);
        }

        public MessageBox(CPointBase position, CPointBase size, string text, Button.ButtonPressCallback leftButtonPressCallback) {
            this.Init();
            this.m_position = new CPointBase(position.x, position.y);
            this.m_size = new CPointBase(size.x, size.y);
            this.m_shadowPos = new CPointBase(position.x + _shadowOffset, position.y + _shadowOffset);
            this.m_borderPos = new CPointBase(position.x + (size.x * 0.5f), (position.y + (size.y * 0.5f)) - 2f);
            this.m_borderShadowPos = new CPointBase(this.m_borderPos.x + _shadowOffset, this.m_borderPos.y + _shadowOffset);
            this.m_text = text;
            // The OK button sits 20 left of the horizontal centre and 25 above the bottom edge,
            // using the default font height because no height can be passed here; the earlier
            // example gives (180,105).
            this.m_leftButton = new Button(Core.StringHelper.Get("MessageBoxOptionOk"), new CPointBase((position.x + (size.x * 0.5f)) - 20f, position.y + (size.y - 25f)), 50f, this.m_fontHeight, leftButtonPressCallback);
        }

        public MessageBox(CPointBase position, CPointBase size, string text, Button.ButtonPressCallback leftButtonPressCallback, Button.ButtonPressCallback rightButtonPressCallback) {
            this.Init();
            this.m_position = new CPointBase(position.x, position.y);
            this.m_size = new CPointBase(size.x, size.y);
            this.m_shadowPos = new CPointBase(position.x + _shadowOffset, position.y + _shadowOffset);
            this.m_borderPos = new CPointBase(position.x + (size.x * 0.5f), (position.y + (size.y * 0.5f)) - 2f);
            this.m_borderShadowPos = new CPointBase(this.m_borderPos.x + _shadowOffset, this.m_borderPos.y + _shadowOffset);
            this.m_text = text;
            // Yes starts 100 left of the centre and No 40 right of it, both 25 above the bottom;
            // the earlier example gives (100,105) and (240,105).
            this.m_leftButton = new Button(Core.StringHelper.Get("MessageBoxOptionYes"), new CPointBase(position.x + (size.x * 0.5f) - 100f, position.y + (size.y - 25f)), 70f, this.m_fontHeight, leftButtonPressCallback);
            this.m_rightButton = new Button(Core.StringHelper.Get("MessageBoxOptionNo"), new CPointBase((position.x + (size.x * 0.5f)) + 40f, position.y + (size.y - 25f)), 50f, this.m_fontHeight, rightButtonPressCallback);
        }

        /// <summary>
        /// Builds pens and font from the field values and nulls the geometry; every constructor
        /// calls it first and sets its geometry afterwards, so that order must stay.
        /// </summary>
        private void Init() {
            // A pen keeps its own copy of the brush, so the brushes are released at once.
            using (HatchBrush borderBrush = new HatchBrush(HatchStyle.NarrowHorizontal, this.m_colorNormal))
            using (HatchBrush borderShadowBrush = new HatchBrush(HatchStyle.NarrowHorizontal, this.m_colorShadow, Color.Transparent)) {
                this.m_borderPen = new Pen(borderBrush, this.m_borderSize);
                // The shadow hatch has a transparent background, so only its lines darken what
                // lies beneath.
                this.m_borderShadowPen = new Pen(borderShadowBrush, this.m_borderSize);
            }
            this.m_position = null;
            this.m_size = null;
            this.m_shadowPos = null;
            this.m_borderPos = null;
            this.m_text = string.Empty;
            this.m_font = new Font(this.m_fontName, this.m_fontHeight);
        }

        /// <summary>
        /// Call once: the pens and font are used without null checks and nulled afterwards, so a
        /// second call throws.
        /// </summary>
        public void Dispose() {
            this.m_borderPen.Dispose();
            this.m_borderPen = null;
            this.m_borderShadowPen.Dispose();
            this.m_borderShadowPen = null;
            this.m_position = null;
            this.m_size = null;
            this.m_shadowPos = null;
            this.m_borderPos = null;
            this.m_text = string.Empty;
            this.m_font.Dispose();
            this.m_font = null;
            // Buttons exist only when a constructor with callbacks built them.
            if (this.m_leftButton != null) {
                this.m_leftButton.Dispose();
            }
            this.m_leftButton = null;
            if (this.m_rightButton != null) {
                this.m_rightButton.Dispose();
            }
            this.m_rightButton = null;
        }

        public void Draw(Graphics g) {
            if ((this.m_position != null) && ((this.m_size != null) && ((this.m_text != string.Empty) && (this.m_font != null)))) {
                if (this.m_font != null) {
                    // The renderer's font is saved before switching and restored after the text,
                    // so other drawing keeps its own font.
                    CFenleniaRenderUtil.SaveFontState();
                    CFenleniaRenderUtil.SetTextFont(this.m_font);
                }
                if (this.m_borderPos != null) {
                    // With a linear background the fill is given the top-left corner, centre minus
                    // half the size: centre (200,88) and size (200,80) give (100,48); otherwise
                    // the centre itself is passed with Black as a second colour.
                    if (PlayerInteraction.Instance.BackgroundIsLinear) {
                        CFenleniaRenderUtil.FillRectangle(g, this.m_borderPos - (this.m_size * 0.5f), this.m_size, PlayerInteraction.Instance.BackgroundColor);
                    } else {
                        CFenleniaRenderUtil.FillRectangle(g, this.m_borderPos, this.m_size, PlayerInteraction.Instance.BackgroundColor, Color.Black);
                    }
                }
                // Shadows are drawn before their border and text, so the main items end up on top.
                if (this.m_borderShadowPos != null) {
                    CFenleniaRenderUtil.DrawRectangle(g, this.m_borderShadowPos, this.m_size, this.m_borderShadowPen);
                }
                if (this.m_borderPos != null) {
                    CFenleniaRenderUtil.DrawRectangle(g, this.m_borderPos, this.m_size, this.m_borderPen);
                }
                if (this.m_shadowPos != null) {
                    CFenleniaRenderUtil.DrawString(g, this.m_shadowPos, this.m_size, this.m_text, this.m_colorShadow);
                }
                CFenleniaRenderUtil.DrawString(g, this.m_position, this.m_size, this.m_text, this.m_colorNormal);
                if (this.m_font != null) {
                    CFenleniaRenderUtil.RestoreFontState();
                }
                if (this.m_leftButton != null) {
                    this.m_leftButton.Draw(g);
                }
                if (this.m_rightButton != null) {
                    this.m_rightButton.Draw(g);
                }
            }
        }

        /// <summary>
        /// Each present button receives the mouse state; any response happens inside the button.
        /// </summary>
        public void UpdateWithMouse(CPointBase mousePos, bool mousePressed) {
            if (this.m_leftButton != null) {
                this.m_leftButton.GetButtonState(mousePos, mousePressed);
            }
            if (this.m_rightButton != null) {
                this.m_rightButton.GetButtonState(mousePos, mousePressed);
            }
        }

        /// <summary>
        /// Keyboard counterpart of clicking the left button; does nothing when there is none.
        /// </summary>
        public void SelectLeft() {
            if (this.m_leftButton != null) {
                this.m_leftButton.VirtualClick();
            }
        }

        public void SelectRight() {
            if (this.m_rightButton != null) {
                this.m_rightButton.VirtualClick();
            }
        }

        /// <summary>
        /// Compares the left button's leading character, ignoring case under the current culture,
        /// with the localised yes, no and OK key strings: yes and OK map to Y, no to N, and
        /// anything else, or no button at all, to Space.
        /// </summary>
        public System.Windows.Forms.Keys GetLeftButtonKey() {
            if (this.m_leftButton != null) {
                string leadingChar = this.m_leftButton.GetLeadingChar();
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyYes"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.Y;
                }
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyNo"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.N;
                }
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyOk"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.Y;
                }
            }
            return System.Windows.Forms.Keys.Space;
        }

        /// <summary>
        /// Same mapping for the right button, but the fallback is Escape instead of Space.
        /// </summary>
        public System.Windows.Forms.Keys GetRightButtonKey() {
            if (this.m_rightButton != null) {
                string leadingChar = this.m_rightButton.GetLeadingChar();
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyYes"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.Y;
                }
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyNo"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.N;
                }
                if (leadingChar.Equals(Core.StringHelper.Get("MessageBoxKeyOk"), StringComparison.CurrentCultureIgnoreCase)) {
                    return System.Windows.Forms.Keys.Y;
                }
            }
            return System.Windows.Forms.Keys.Escape;
        }
    }
}
