/*
 * Draws a text button and turns mouse positions and presses into state changes and callbacks. Each
 * constructor computes the button's derived geometry once from its position and size: the
 * collision point is offset by half the size, and the shadow point by a fixed 1.5 or 2 units.
 * Exactly one kind of press callback is normally supplied, and GetButtonState calls it when the
 * mouse is pressed inside the box. Draw reads the state that GetButtonState leaves behind to
 * choose between the normal look, the hover look and the locked look. Dispose releases the font
 * and clears the geometry, after which Draw returns early.
 */
using System;
using Fenlenia;
using System.Drawing;

namespace Epings.GUI
{
    public class Button
    {
        #region member variables

        private string m_text;
        private string m_mouseOverText;
        private BUTTON_STATE m_state;
    	/// <summary>
    	/// Top-left point where the text is drawn; each constructor that takes a position copies it
    	/// into a new CPointBase.
    	/// </summary>
    	private CPointBase m_pos;
    	/// <summary>
    	/// Point handed with m_size to the collision test: m_pos plus half of m_size on each axis.
    	/// </summary>
    	private CPointBase m_colPos;
        /// <summary>
        /// Width and height of the hit box; x is 0 when no text width is given, so the box then has
        /// zero width.
        /// </summary>
        private CPointBase m_size;
        private string m_fontName;
        private int m_fontHeight;
        /// <summary>
        /// Stays null after the default constructor and the constructor that takes a color, because
        /// neither of them sets it.
        /// </summary>
        private CPointBase m_shadowPos;
        /// <summary>
        /// When false, GetButtonState returns the stored state unchanged and fires no callbacks.
        /// </summary>
        private bool m_mouseInteraction;
        private Color m_colorNormal = Color.Yellow;
        private Color m_colorMouseOver = Color.Yellow;
        private Color m_colorShadow = Color.FromArgb(192, Color.Black);
        private Font m_font;
        private ButtonPressCallback m_buttonPressCallback;
        private ButtonPressValueCallback m_buttonPressValueCallback;
        private ButtonPressValue2Callback m_buttonPressValue2Callback;
        private ButtonPressValueStrCallback m_buttonPressValueStrCallback;
        private ButtonMouseOverCallback m_buttonMouseOverCallback;
        /// <summary>
        /// Value passed to the string callback, and the key that IsLevelButton matches against.
        /// </summary>
        private string m_buttonPressValueStr = string.Empty;
        private bool _locked;
        /// <summary>
        /// Stored by the last constructor; nothing in this class reads it.
        /// </summary>
        private bool m_allowMultipleMouseOverCalls;
        private int m_buttonPressValue;
        private int m_buttonPressValue2;

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Leaves the position and size null and the font height 0, so Draw returns at once until a
        /// full constructor is used.
        /// </summary>
        public Button()
        {
            m_text = string.Empty;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = 0;
            m_pos = null;
            m_colPos = null;
            m_size = null;
            m_buttonPressCallback = null;
            m_buttonMouseOverCallback = null;
            m_mouseInteraction = true;
            m_font = null;
        }

        /// <summary>
        /// Creates a non-interactive text label that is never hit-tested. Example: pos (100,50)
        /// with fontHeight 20 gives size (0,20), collision point (100,60) and shadow (102,52).
        /// </summary>
        public Button(string text, CPointBase pos, int fontHeight)
        {
            m_text = text;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(0.0f, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 2.0f, m_pos.y + 2.0f);
            m_buttonPressCallback = null;
            m_buttonMouseOverCallback = null;
            m_mouseInteraction = false;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// Label with its own font name and normal color; it sets no shadow position.
        /// </summary>
        public Button(string text, CPointBase pos, int fontHeight, string fontName, Color color)
        {
            m_text = text;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = fontName;
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(0.0f, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_buttonPressCallback = null;
            m_buttonMouseOverCallback = null;
            m_mouseInteraction = false;
            m_colorNormal = color;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// Clickable button with a plain callback and a 1.5-unit shadow; the hit box is textWidth
        /// by fontHeight.
        /// </summary>
        public Button(string text, CPointBase pos, float textWidth, int fontHeight, ButtonPressCallback buttonPressCallback)
        {
            m_text = text;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressCallback = buttonPressCallback;
            m_buttonMouseOverCallback = null;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// Same as the plain-callback button, but it also fires a mouse-over callback and keeps
        /// text for GetMouseOverText.
        /// </summary>
        public Button(string text, CPointBase pos, float textWidth, int fontHeight, ButtonPressCallback buttonPressCallback, ButtonMouseOverCallback buttonMouseOverCallback, string mouseOverText)
        {
            m_text = text;
            m_mouseOverText = mouseOverText;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressCallback = buttonPressCallback;
            m_buttonMouseOverCallback = buttonMouseOverCallback;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// The int value given here is passed back to the callback on each press.
        /// </summary>
        public Button(string text, CPointBase pos, float textWidth, int fontHeight, ButtonPressValueCallback buttonPressValueCallback, int buttonPressValue, ButtonMouseOverCallback buttonMouseOverCallback, string mouseOverText)
        {
            m_text = text;
            m_mouseOverText = mouseOverText;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressValueCallback = buttonPressValueCallback;
            m_buttonPressValue = buttonPressValue;
            m_buttonMouseOverCallback = buttonMouseOverCallback;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// The only constructor that sets the hit-box height from textHeight rather than
        /// fontHeight, and it takes its own font name.
        /// </summary>
        public Button(string text, CPointBase pos, string fontName, float textWidth, float textHeight, int fontHeight, ButtonPressValueCallback buttonPressValueCallback, int buttonPressValue)
        {
            m_text = text;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = fontName;
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, textHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressValueCallback = buttonPressValueCallback;
            m_buttonPressValue = buttonPressValue;
            m_buttonMouseOverCallback = null;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// Both ints are stored and handed together to the two-value callback.
        /// </summary>
        public Button(string text, CPointBase pos, float textWidth, int fontHeight, ButtonPressValue2Callback buttonPressValueCallback, int buttonPressValue1, int buttonPressValue2, ButtonMouseOverCallback buttonMouseOverCallback, string mouseOverText)
        {
            m_text = text;
            m_mouseOverText = mouseOverText;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressValue2Callback = buttonPressValueCallback;
            m_buttonPressValue = buttonPressValue1;
            m_buttonPressValue2 = buttonPressValue2;
            m_buttonMouseOverCallback = buttonMouseOverCallback;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
        }

        /// <summary>
        /// The string value is the level key that IsLevelButton and Menu.UnlockLevel use; a button
        /// created locked draws grayed out and fires only its mouse-over callback until Unlock is
        /// called.
        /// </summary>
        public Button(string text, CPointBase pos, float textWidth, int fontHeight, ButtonPressValueStrCallback buttonPressValueCallback, string buttonPressValue, ButtonMouseOverCallback buttonMouseOverCallback, string mouseOverText, bool allowMultipleMouseOverCalls, bool locked)
        {
            m_text = text;
            m_mouseOverText = mouseOverText;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = fontHeight;
            m_pos = new CPointBase(pos);
            m_size = new CPointBase(textWidth, fontHeight);
            m_colPos = new CPointBase(pos.x + (m_size.x * 0.5f), pos.y + (m_size.y * 0.5f));
            m_shadowPos = new CPointBase(m_pos.x + 1.5f, m_pos.y + 1.5f);
            m_buttonPressValueStrCallback = buttonPressValueCallback;
            m_buttonPressValueStr = buttonPressValue;
            m_buttonMouseOverCallback = buttonMouseOverCallback;
            m_mouseInteraction = true;
            m_font = new Font(m_fontName, m_fontHeight);
            m_allowMultipleMouseOverCalls = allowMultipleMouseOverCalls;
            _locked = locked;
        }
        /// <summary>
        /// Puts the fields back to the default-constructor values and disposes the font; with m_pos
        /// and m_size null, Draw and GetButtonState then do nothing.
        /// </summary>
        public void Dispose()
        {
            m_text = string.Empty;
            m_mouseOverText = string.Empty;
            m_state = BUTTON_STATE.BS_NORMAL;
            m_fontName = "1979";
            m_fontHeight = 0;
            m_pos = null;
            m_colPos = null;
            m_size = null;
            m_buttonPressCallback = null;
            m_buttonMouseOverCallback = null;
            m_buttonPressValueCallback = null;
            m_mouseInteraction = true;
            // The default constructor leaves the font null, so the check avoids calling Dispose on
            // null.
            if (m_font != null)
            {
                m_font.Dispose();
            }
            m_font = null;
        }

        #endregion

        #region public functions

        public void SetHasMouseInteraction(bool hasMouseInteraction)
        {
            m_mouseInteraction = hasMouseInteraction;
        }

        public bool GetHasMouseInteraction()
        {
            return m_mouseInteraction;
        }

        /// <summary>
        /// Renders through CFenleniaRenderUtil's shared font state: it saves the current font, sets
        /// this button's font, draws, and then restores, so other drawing keeps its own font.
        /// </summary>
        public void Draw(Graphics g)
        {
            // Returns before the font state is saved, so no restore is needed on this path; a font
            // height of 4 or less skips drawing.
            if (m_pos == null ||
                m_size == null ||
                m_text == string.Empty ||
                m_fontName == string.Empty ||
                m_fontHeight <= 4)
            {
                return;
            }

            bool restoreFont = false;
            if (m_font != null)
            {
                CFenleniaRenderUtil.SaveFontState();
                restoreFont = true;
                CFenleniaRenderUtil.SetTextFont(m_font);
            }

            // Locked wins over any mouse state: gray text at the shadow offset plus an 8x12
            // padlock drawn 4 units left of and 7 units below that point.
            if (_locked)
            {
                CFenleniaRenderUtil.DrawString(g, m_shadowPos, m_text, Color.Gray);
                CFenleniaRenderUtil.DrawImage(g, Epings.Properties.Resources.padlock, new CPointBase(m_shadowPos.x - 4.0f, m_shadowPos.y + 7.0f), new CPointBase(8, 12)); 
            }
            else if (m_state == BUTTON_STATE.BS_NORMAL)
            {
                // The shadow is drawn first so the colored text lands on top of it.
                if (m_shadowPos != null)
                {
                    CFenleniaRenderUtil.DrawString(g, m_shadowPos, m_text, m_colorShadow);
                }
                CFenleniaRenderUtil.DrawString(g, m_pos, m_text, GetDrawColor());
            }
            else
            {
                CFenleniaRenderUtil.DrawString(g, m_shadowPos, m_text, GetDrawColor());
            }

            // Restores only when a font was set, which keeps each save paired with one restore.
            if (restoreFont == true)
            {
                CFenleniaRenderUtil.RestoreFontState();
            }
        }

        /// <summary>
        /// BS_MOUSEOVER and BS_MOUSEDOWN use the mouse-over color; BS_NORMAL and any other state
        /// use the normal color.
        /// </summary>
        public Color GetDrawColor()
        {
            if (m_state == BUTTON_STATE.BS_NORMAL)
            {
                return m_colorNormal;
            }
            else if (m_state == BUTTON_STATE.BS_MOUSEOVER || m_state == BUTTON_STATE.BS_MOUSEDOWN)
            {
                return m_colorMouseOver;
            }           
            return m_colorNormal;
        }

        public bool IsLocked()
        {
            return _locked;
        }

        public void Unlock()
        {
            _locked = false;
        }

        /// <summary>
        /// Compares the stored string value with the path, ignoring case under the current culture.
        /// </summary>
        public bool IsLevelButton(string levelFilepath)
        {
            if (m_buttonPressValueStr.Equals(levelFilepath, StringComparison.CurrentCultureIgnoreCase) == true)
            {
                return true;
            }
            return false;
        }

        public string GetText()
        {
            return m_text;
        }

        /// <summary>
        /// Takes the first character of the text; empty text makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetLeadingChar()
        {
            return m_text.Substring(0, 1);
        }

        public string ButtonPressValueStr
        {
            get { return m_buttonPressValueStr; }
        }

        public string GetMouseOverText()
        {
            return m_mouseOverText;
        }

        /// <summary>
        /// Acts as a press without the mouse: it fires only the plain callback, not the value
        /// callbacks, plays the sound and sets the state back to normal. It does nothing while the
        /// stored state is BS_MOUSEDOWN.
        /// </summary>
        public void VirtualClick()
        {
            if (m_state != BUTTON_STATE.BS_MOUSEDOWN)
            {
                if (m_buttonPressCallback != null)
                {
                    m_buttonPressCallback();
                }
                SoundManager.Instance().PlaySoundNow("./sfx/mouse_over.ogg");

                m_state = BUTTON_STATE.BS_NORMAL;
            }
        }

        /// <summary>
        /// Returns the state stored by the last call to the overload that takes the mouse position.
        /// </summary>
        public BUTTON_STATE GetButtonState()
        {
            return m_state;
        }

        /// <summary>
        /// Hit-tests the mouse and updates the stored state, firing callbacks and sounds on the
        /// way.
        /// </summary>
        public BUTTON_STATE GetButtonState(CPointBase mousePos, bool mousePressed)
        {
            // Labels and disposed buttons stop here, and their state stays as it was.
            if (m_pos == null ||
                m_size == null ||
                m_mouseInteraction == false)
            {
                return m_state;
            }
            // A locked button ignores presses and never changes state; it calls its mouse-over
            // callback on every call while the mouse is inside.
            if (_locked)
            {
            if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, m_colPos, m_size) == POINT_CLASSIFICATION.INSIDE)
                {
                    if (m_buttonMouseOverCallback != null)
                    {
                        m_buttonMouseOverCallback();
                    }
                }
            }
            else
            { 
                if (CFenleniaCollisionUtil.PointBoxCollide(mousePos, m_colPos, m_size) == POINT_CLASSIFICATION.INSIDE)
                {
                    if (mousePressed)
                    {
                        // Press callbacks are tried in a fixed order: plain, int, two-int, then
                        // string. Only the first non-null one runs.
                        if (m_state != BUTTON_STATE.BS_MOUSEDOWN)
                        {
                            if (m_buttonPressCallback != null)
                            {
                                m_buttonPressCallback();
                            }
                            else if (m_buttonPressValueCallback != null)
                            {
                                m_buttonPressValueCallback(m_buttonPressValue);
                            }
                            else if (m_buttonPressValue2Callback != null)
                            {
                                m_buttonPressValue2Callback(m_buttonPressValue, m_buttonPressValue2);
                            }
                            else if (m_buttonPressValueStrCallback != null)
                            {
                                m_buttonPressValueStrCallback(m_buttonPressValueStr);
                            }
                            SoundManager.Instance().PlaySoundNow("./sfx/mouse_over.ogg");

                            // The stored state goes back to normal, while BS_MOUSEDOWN is returned
                            // only to this caller. Afterward, GetButtonState() without arguments
                            // reports BS_NORMAL.
                            m_state = BUTTON_STATE.BS_NORMAL;
                            return BUTTON_STATE.BS_MOUSEDOWN;
                        }
                    }
                    else
                    {
                        // Only the move into hover fires the mouse-over callback and plays the
                        // sound; later calls while the mouse stays over change nothing.
                        if (m_state != BUTTON_STATE.BS_MOUSEOVER)
                        {
                            m_state = BUTTON_STATE.BS_MOUSEOVER;
                            if (m_buttonMouseOverCallback != null)
                            {
                                m_buttonMouseOverCallback();
                            }

                            SoundManager.Instance().PlaySoundNow("./sfx/level_up.ogg");
                        }
                    }
                }
                else
                {
                    // Leaving the box clears hover, so the next entry plays the sound again.
                    m_state = BUTTON_STATE.BS_NORMAL;
                }
            }
            return m_state;
        }

        #endregion

        #region button delegates

        /// <summary>
        /// Press and hover callbacks; the value variants get back the int or string given to the
        /// constructor.
        /// </summary>
        public delegate void ButtonPressCallback();
        public delegate void ButtonPressValueCallback(int value);
        public delegate void ButtonPressValue2Callback(int value1, int value2);
        public delegate void ButtonPressValueStrCallback(string value);
        public delegate void ButtonMouseOverCallback();

        #endregion
    }
}
