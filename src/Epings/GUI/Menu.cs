/*
 * Holds one menu screen: its buttons, text fields and hyperlinks, plus an optional level, HUD and
 * embedded web browser, and passes the game loop's init, update, draw and mouse calls on to them.
 * The physics system must be set before AddLevel and SetGameHUD, because both hand it to the
 * objects they build. AddLevel must come before SetGameHUD for the HUD to get the level's grid.
 * AddLevel only records the level name; the level is loaded by Init, which also runs the menu's
 * init callback, initializes the HUD and shows the browser. ClearControls drops the controls but
 * keeps the level and HUD, while Dispose drops everything.
 */
using System.Collections.Generic;
using System.Drawing;
using Fenlenia;

namespace Epings.GUI
{
    public class Menu
    {
        #region member variables

        /// <summary>
        /// Built by AddLevel and loaded in Init using m_menuLevelName; null when the menu has no
        /// level.
        /// </summary>
        private LevelData m_menuLevel;
        private MENU_LIST m_menuType;
        /// <summary>
        /// Kept in the order they were added; mouse handling and the under-mouse lookups go through
        /// them in that order.
        /// </summary>
        private List<Button> m_buttons;
        private List<StaticTextField> m_staticTextFields;
        private List<Hyperlink> m_hyperLinks;
        private GameHUD m_menuGameHUD;
        private InGameWebBrowser m_gameBrowser;
        private MenuInitCallback m_menuInitCallback;
        private MenuInitValueCallback m_menuInitValueCallback;
        /// <summary>
        /// Passed on when a level or HUD is built, so it must be set first.
        /// </summary>
        private CVerletSystemBase m_physicsSystem;
        private string m_menuLevelName = string.Empty;

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Builds a menu with empty control lists and no init callback.
        /// </summary>
        public Menu(MENU_LIST type)
        {
            m_menuType = type;
            m_buttons = new List<Button>();
            m_staticTextFields = new List<StaticTextField>();
            m_hyperLinks = new List<Hyperlink>();   
        }

        /// <summary>
        /// This menu runs a plain callback on Init.
        /// </summary>
        public Menu(MENU_LIST type, MenuInitCallback menuInitCallback)
        {
            m_menuType = type;
            m_buttons = new List<Button>();
            m_staticTextFields = new List<StaticTextField>();
            m_hyperLinks = new List<Hyperlink>();
            m_menuInitCallback = menuInitCallback;
        }

        /// <summary>
        /// This menu runs a callback on Init that gets the int given to Init(int).
        /// </summary>
        public Menu(MENU_LIST type, MenuInitValueCallback menuInitValueCallback)
        {
            m_menuType = type;
            m_buttons = new List<Button>();
            m_staticTextFields = new List<StaticTextField>();
            m_hyperLinks = new List<Hyperlink>();
            m_menuInitValueCallback = menuInitValueCallback;
        }

        #endregion

        #region public functions

        /// <summary>
        /// Same as Init(int) with the value -1.
        /// </summary>
        public void Init()
        {
            Init(-1);
        }

        public void SetPhysicsSystem(CVerletSystemBase physicsSystem)
        {
            m_physicsSystem = physicsSystem; 
        }

        /// <summary>
        /// Runs in a fixed order: the init callback, then the level load, then the HUD init, then
        /// showing the browser.
        /// </summary>
        public void Init(int value)
        {
            // The plain callback runs only when no value callback is set, so at most one init
            // callback fires.
            if (m_menuInitCallback != null &&
                m_menuInitValueCallback == null)
            {
                m_menuInitCallback.Invoke();
            }
            if (m_menuInitValueCallback != null)
            {
                m_menuInitValueCallback.Invoke(value);
            }
            // The level loads only after AddLevel has set both the object and a non-empty name.
            if (m_menuLevel != null &&
                m_menuLevelName != string.Empty)
            {
                m_menuLevel.InitLevel(m_menuLevelName, true);
            }
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.Init();
            }
            if (m_gameBrowser != null)
            {
                m_gameBrowser.Show();
            }
        }

        /// <summary>
        /// The tip-text methods below pass through to the level and do nothing without one;
        /// TipTextCausesPaused then returns false.
        /// </summary>
        public void ResetTipText()
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.ResetTipText();
            }
        }

        public void TipTextSkipCurrent()
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.TipTextSkipCurrent();
            }
        }

        public void TipTextUpdate(float deltaTime)
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.TipTextUpdate(deltaTime);
            }
        }

        public bool TipTextCausesPaused()
        {
            if (m_menuLevel != null)
            {
                return m_menuLevel.TipTextCausesPaused();
            }
            return false;
        }

        public void TipTextDraw(Graphics g)
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.TipTextDraw(g);
            }
        }

        /// <summary>
        /// Disposes buttons and text fields and empties all control lists, while the level, HUD,
        /// type and callbacks stay. Hyperlinks are removed from the list but not disposed.
        /// </summary>
        public void ClearControls()
        {
            foreach (Button button in m_buttons)
            {
                button.Dispose();
            }
            m_buttons.Clear();

            foreach (StaticTextField s in m_staticTextFields)
            {
                s.Dispose();
            }
            m_staticTextFields.Clear();

            m_hyperLinks.Clear();

            if (m_gameBrowser != null)
            {
                m_gameBrowser.Clear();
            }
            m_gameBrowser = null;
        }

        public MENU_LIST GetMenuType()
        {
            return m_menuType;
        }

        /// <summary>
        /// Also drops the level, its name and the HUD, sets the type to ML_NONE and clears the
        /// plain init callback.
        /// </summary>
        public void Dispose()
        {
            m_menuLevel = null;
            m_menuLevelName = string.Empty;
            m_menuType = MENU_LIST.ML_NONE;
            foreach (Button button in m_buttons)
            {
                button.Dispose();
            }
            m_buttons.Clear();
            foreach (StaticTextField s in m_staticTextFields)
            {
                s.Dispose();
            }
            m_staticTextFields.Clear();
            m_hyperLinks.Clear();
            m_menuGameHUD = null;
            m_menuInitCallback = null;
            if (m_gameBrowser != null)
            {
                m_gameBrowser.Clear();
            }
            m_gameBrowser = null;
        }

        /// <summary>
        /// Draws back to front: the level first, then the HUD, buttons, text fields and hyperlinks,
        /// so each layer is drawn over the ones before it.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.DrawLevel(g);
            }

            if (m_menuGameHUD != null)
            {
                // The HUD is given the level's object list, so drawing it reads m_menuLevel.
                m_menuGameHUD.Draw(g, m_menuLevel.LevelObjectList);
            }

            foreach (Button button in m_buttons)
            {
                button.Draw(g);
            }
            foreach (StaticTextField s in m_staticTextFields)
            {
                s.Draw(g);
            }
            foreach (Hyperlink h in m_hyperLinks)
            {
                h.Draw(g);
            }
        }

        /// <summary>
        /// Advances the HUD before the level; buttons and text fields have no time-based update
        /// here.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.Update(deltaTime);
            }

            if (m_menuLevel != null)
            {
                m_menuLevel.UpdateLevel(deltaTime);
            }
        }

        /// <summary>
        /// Returns true as soon as a button reports a press. That skips the remaining buttons, the
        /// hyperlinks, the HUD and the level for this call, so a press is handled by one button at
        /// most.
        /// </summary>
        public bool UpdateWithMouse(CPointBase mousePos, bool mousePressed)
        {
            foreach (Button button in m_buttons)
            {
                if (button.GetButtonState(mousePos, mousePressed) == BUTTON_STATE.BS_MOUSEDOWN)
                {
                    return true;
                }
            }
            foreach (Hyperlink h in m_hyperLinks)
            {
                h.UpdateWithMouse(mousePos, mousePressed);
            }
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.UpdateButtonState(mousePos, mousePressed);
            }

            if (m_menuLevel != null)
            {
                m_menuLevel.UpdateWithMouse(mousePos, mousePressed);
            }

            return false;
        }

        /// <summary>
        /// The HUD methods below do nothing when no HUD is set, and the queries then return false.
        /// </summary>
        public void DeselectHudItem()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.DeselectItem();
            }
        }

        public bool HasHUDItemSelected()
        {
            if (m_menuGameHUD != null)
            {
                return m_menuGameHUD.IsItemSelected();
            }
            return false;
        }

        public void HUDItemIncRadius()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.ItemIncRadius();
            }
        }

        public void HUDItemDecRadius()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.ItemDecRadius();
            }
        }

        public void ToggleHUDSidebar()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.ToggleSidebar();
            }
        }

        public void OpenHUDSidebars()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.OpenSidebars();
            }
        }

        public void CloseHUDSidebars()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.CloseSidebars();
            }
        }

        public void IncEpingsTotalSaved()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.IncEpingsTotalSaved();
            }
        }

        public void UpdateHUDCash(int cashToAdd)
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.AddCash(cashToAdd);
            }
        }

        public void UpdateHUDSaved()
        {
            if (m_menuGameHUD != null)
            {
                m_menuGameHUD.IncSaved();
            }
        }

        public GameHUD MenuGameHUD
        {
            get
            {
                return m_menuGameHUD;
            }
        }

        /// <summary>
        /// Reads the state stored by the last UpdateWithMouse and returns the first hovered
        /// button's mouse-over text, or an empty string.
        /// </summary>
        public string GetButtonStringUnderMouse()
        {
            foreach (Button button in m_buttons)
            {
                if (button.GetButtonState() == BUTTON_STATE.BS_MOUSEOVER)
                {
                    return button.GetMouseOverText();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Like GetButtonStringUnderMouse, but returns the first hovered button itself, or null.
        /// </summary>
        public Button GetButtonUnderMouse()
        {
            foreach (Button button in m_buttons)
            {
                if (button.GetButtonState() == BUTTON_STATE.BS_MOUSEOVER)
                {
                    return button;
                }
            }

            return null;
        }

        /// <summary>
        /// Updates every field with this name, so duplicate names all change; an unknown name
        /// changes nothing.
        /// </summary>
        public void UpdateStaticTextField(string textFieldName, string newText)
        {
            foreach (StaticTextField s in m_staticTextFields)
            {
                if (s.GetTextFieldName() == textFieldName)
                {
                    s.UpdateText(newText);
                }
            }
        }

        public void UpdateStaticTextFieldThumb(string textFieldName, Bitmap thumb)
        {
            foreach (StaticTextField s in m_staticTextFields)
            {
                if (s.GetTextFieldName() == textFieldName)
                {
                    s.UpdateThumb(thumb);
                }
            }
        }

        /// <summary>
        /// Each call builds a new HUD and replaces the old one. It gets the level's grid, or null
        /// when AddLevel has not run.
        /// </summary>
        public void SetGameHUD(LevelLayout.LevelInformation levelInfo, 
                               GameHUD.GameHUDButton.GameHUDButtonDeviceDropCallback deviceDropCallback,
                               GameHUD.GameEpingsAllSaved epingsAllSavedCallback,
                               GameHUD.GameHUDButton.GameHUDMenuButtonClickCallback menuClickCallback,
                               GameHUD.GameTimeRanOut gameTimeRanOut)
        {
            m_menuGameHUD = new GameHUD(m_physicsSystem, 
                                        deviceDropCallback,
                                        m_menuLevel?.GameGrid,
                                        epingsAllSavedCallback,
                                        menuClickCallback,
                                        gameTimeRanOut);
            m_menuGameHUD.InitialLevelInfo = levelInfo;
        }

        /// <summary>
        /// Clears any previous level and builds a new one, but only stores the name; the level is
        /// loaded by the next Init. It always returns true.
        /// </summary>
        public bool AddLevel(string levelName)
        {
            if (m_menuLevel != null)
            {
                m_menuLevel.ClearLevel();
            }
            m_menuLevel = new LevelData(m_physicsSystem);
            m_menuLevelName = levelName;

            return true;
        }

        public LevelData GetLevel()
        {
            return m_menuLevel;
        }

        public void AddHyperlink(Hyperlink h)
        {
            m_hyperLinks.Add(h);
        }

        public void AddButton(Button b)
        {
            m_buttons.Add(b);
        }

        public void AddButton(string text, CPointBase pos, float textWidth, int fontHeight, Button.ButtonPressCallback buttonPressCallback)
        {
            Button button = new Button(text, pos, textWidth, fontHeight, buttonPressCallback);
            m_buttons.Add(button);
        }

        /// <summary>
        /// Adds a non-interactive label as a Button, so it is drawn with the buttons but never
        /// clicked.
        /// </summary>
        public void AddText(string text, CPointBase pos, int fontHeight)
        {
            Button button = new Button(text, pos, fontHeight);
            m_buttons.Add(button);
        }

        public void AddStaticTextField(StaticTextField s)
        {
            m_staticTextFields.Add(s);
        }

        public void AddStaticTextField(string textFieldName, string text, CPointBase pos, CPointBase size)
        {
            StaticTextField s = new StaticTextField(textFieldName, pos, size, text);
            m_staticTextFields.Add(s);
        }

        public void AddStaticTextField(string textFieldName, string text, CPointBase pos, CPointBase size, int fontHeight)
        {
            StaticTextField s = new StaticTextField(textFieldName, pos, size, text, fontHeight);
            m_staticTextFields.Add(s);
        }

        /// <summary>
        /// Replaces any previous browser reference; the new one is shown on the next Init.
        /// </summary>
        public void AddWebBrowser(System.Windows.Forms.Form parent, string browserFieldName, CPointBase pos, CPointBase size, string url)
        {
            if (m_gameBrowser != null)
            {
                m_gameBrowser = null;
            }

            m_gameBrowser = new InGameWebBrowser(parent, browserFieldName, pos, size, url);
        }

        /// <summary>
        /// Hides or shows every text field whose name matches.
        /// </summary>
        public void HideStaticTextField(string menuItem)
        {
            foreach (StaticTextField s in m_staticTextFields)
            {
                if (s.GetTextFieldName() == menuItem)
                {
                    s.Hide();
                }
            }
        }

        public void ShowStaticTextField(string menuItem)
        {
            foreach (StaticTextField s in m_staticTextFields)
            {
                if (s.GetTextFieldName() == menuItem)
                {
                    s.Show();
                }
            }
        }

        /// <summary>
        /// Unlocks only the first locked button whose string value matches the path
        /// case-insensitively, then stops.
        /// </summary>
        public void UnlockLevel(string levelFilepath)
        {
            foreach (Button button in m_buttons)
            {
                if (button.IsLocked() &&
                    button.IsLevelButton(levelFilepath) == true)
                {
                    button.Unlock();
                    return;
                }
            }
        }

        #endregion

        #region button delegates
        /// <summary>
        /// Init callbacks; the value variant gets the int passed to Init(int), or -1 from Init().
        /// </summary>
        public delegate void MenuInitCallback();
        public delegate void MenuInitValueCallback(int value);

        #endregion
    }
}
