using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Fenlenia;
using Fenlenia.Verlet;
using Epings.Core;
using Epings.GUI;
using Epings.Properties;
using static Epings.GUI.GameHUD;

namespace Epings
{
    public class MainForm : Form
    {
        public static float mScaleX = 1f;
        public static float mScaleY = 1f;

        /// <summary>
        /// Target frames per second for logic and repaint. Run keeps it between 24 and 60.
        /// </summary>
        int _renderFrameInterval = 30;
        /// <summary>
        /// Field initializers run before the constructor body assigns mScaleX/mScaleY. This point
        /// and clipRect therefore use the scale in effect at that moment.
        /// </summary>
        Fenlenia.CPointBase _windowBottomRightPos = new Fenlenia.CPointBase(GetCorrectedPositionX(798), GetCorrectedPositionY(584));
        bool m_bClosed;
        float _renderFrameElapsedTime;

        private struct POINTAPI
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Field order and sizes must match the Win32 MSG layout, because PeekMessage fills this
        /// struct by reference.
        /// </summary>
        private struct MSG
        {
            public int hwnd;
            public int message;
            public int wParam;
            public int lParam;
            public int time;
            public POINTAPI pt;
        }

        private enum PeekMessageOption
        {
            PM_NOREMOVE = (0x0000),
            PM_REMOVE = (0x0001)
        }

        [DllImport("user32.dll", SetLastError=true)]
        private static extern bool PeekMessage(ref MSG lpMsg, int hwnd, int wMsgFilterMin, int wMsgFilterMax, PeekMessageOption wRemoveMsg);

        [DllImport("user32.dll", SetLastError=true)]
        private static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll", SetLastError=true)]
        private static extern int DispatchMessage(ref MSG lpMsg);

        private System.Drawing.Rectangle clipRect = new System.Drawing.Rectangle(0, 0, (int)GetCorrectedPositionX(800), (int)GetCorrectedPositionY(600));

        Fenlenia.CPointBase curMousePos = new Fenlenia.CPointBase();
        Fenlenia.CPointBase lastMousePos = new Fenlenia.CPointBase();

        bool m_formMoving;

        LinearGradientBrush linearGradientBrush;
        // Marks the chosen options on the options screen; made once, not on every paint.
        HatchBrush optionHighlightBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.Red);

        private void OnClosedEvent(Object sender, FormClosedEventArgs e)
        {
            m_bClosed = true;
        }

        /// <summary>
        /// Drains every queued Win32 message without blocking, so paint, input, activation,
        /// FormClosed and background-worker completion all run on this thread inside Run. If this
        /// call is removed, the window stops responding because no other message loop runs.
        /// </summary>
        void DoEvents()
        {
            // user32 exists only on Windows; elsewhere (Mono) the framework pumps the queue.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Application.DoEvents();
                return;
            }
            MSG msg = new MSG();
            while (PeekMessage(ref msg, 0, 0, 0, PeekMessageOption.PM_REMOVE))
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
        }

        /// <summary>
        /// Custom game loop that stands in for Application.Run. Time accumulates until one frame
        /// interval has passed, e.g. at 30 frames per second that is 1/30 ≈ 0.0333 s. Logic then
        /// gets the whole accumulated time, not a fixed step, and the accumulator goes back to
        /// zero, so any overshoot is dropped rather than carried. Invalidate only queues a paint,
        /// which is delivered by the DoEvents call below.
        /// </summary>
        public void Run()
        {
            while (!m_bClosed)
            {
                float deltaTime = gameTimer.GetDeltaTime();

                _renderFrameElapsedTime += deltaTime;

                if (_renderFrameElapsedTime >= 1.0f / _renderFrameInterval)
                {
                    Logic(_renderFrameElapsedTime);
                    _renderFrameElapsedTime = 0.0f;

                    Invalidate();
                }

                DoEvents();

                // Adapts the frame rate by one step per loop pass. Above 60 measured FPS it rises
                // to at most 60; below 30 it falls to no less than 24. Between 30 and 60 FPS it
                // stays where it is.
                if (gameTimer.GetFramesPerSecond() > 60 && _renderFrameInterval < 60)
                {
                    _renderFrameInterval++;
                }
                else if (gameTimer.GetFramesPerSecond() < 30 && _renderFrameInterval > 24)
                {
                    _renderFrameInterval--;
                }

                // Yields the CPU between passes so the loop does not spin one core at full load.
                // This also bounds how fast the loop can run.
                Thread.Sleep(2);
            }

            // Disposal happens here, after the loop exits, not in a Closed handler. Every path
            // that ends the game only sets m_bClosed and lets the loop finish.
            Dispose(true);
        }

        /// <summary>
        /// The extra physics info is switched on only if the physics system already exists.
        /// Switching developer mode off leaves it on.
        /// </summary>
        public void SetDeveloperMode(bool developer)
        {
            m_developerMode = developer;
            if (m_developerMode && physicsSystem != null)
            {
                physicsSystem.m_showMoreInfo = true;
            }
        }

        /// <summary>
        /// The restart confirmation stops logic and pauses sounds until one of the two answers
        /// restores them.
        /// </summary>
        public void GameHUDMenuButtonClickCallback(GameHUDButton.GAME_HUD_BUTTON_TYPE buttonType)
        {
            switch (buttonType)
            {
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_RESTART_LEVEL:
                    if (m_menuManager != null)
                    {
                        if (m_menuManager.GetCurrentMenu() != null)
                        {
                            m_formActivated = false;
                            SoundManager.Instance().PauseAllSounds();

                            m_messageBox = new GUI.MessageBox(
                                new Fenlenia.CPointBase(GetCorrectedPositionX(215), GetCorrectedPositionY(250)), 
                                new Fenlenia.CPointBase(GetCorrectedPositionX(330), GetCorrectedPositionY(100)),
                                StringHelper.Get("GameHudButtonRestartConfirmMessage"),
                                MessageBoxRestartYes,
                                MessageBoxRestartNo);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Each placed device lowers the HUD cash by cost, because UpdateHUDCash gets -cost. Cash
        /// is charged whenever a current menu exists, even if no level is loaded.
        /// </summary>
        public void GameHUDDeviceDropCallback(GameHUDButton.GAME_HUD_BUTTON_TYPE buttonType, int cost, float multiplier, float size, Fenlenia.CPointBase position)
        {
            switch (buttonType)
            {
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_SPINNER:
                    // The spinner is added to the physics system before the menu checks, so it
                    // exists even without a level. Only the user-placed attribute and the redraw
                    // depend on a level.
                    Fenlenia.Verlet.CVerletObstacle newObstacle = physicsSystem.AddObstacleCircleRotator(new CPointBase(position.x, position.y), size, multiplier, false);
                    if (m_menuManager != null)
                    {
                        if (m_menuManager.GetCurrentMenu() != null)
                        {
                            if (m_menuManager.GetCurrentMenu().GetLevel() != null)
                            {
                                newObstacle.AddAttribute(OBSTACLE_ATTRIBUTES.OBSTACLE_USER_PLACED);
                                m_menuManager.GetCurrentMenu().GetLevel().ForceRedrawLevel();
                            }
                            m_menuManager.GetCurrentMenu().UpdateHUDCash(-cost);
                        }
                    }
                    break;
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_GRAVITY_FIELD:
                    LevelObject gravTurret = new LevelObject(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, new Fenlenia.CPointBase(position.x, position.y));
                    gravTurret.SetStrength(multiplier);
                    gravTurret.SetRange(size);
                    if (m_menuManager != null)
                    {
                        if (m_menuManager.GetCurrentMenu() != null)
                        {
                            if (m_menuManager.GetCurrentMenu().GetLevel() != null)
                            {
                                gravTurret.UserPlaced = true;
                                m_menuManager.GetCurrentMenu().GetLevel().AddObject(gravTurret);
                            }
                            m_menuManager.GetCurrentMenu().UpdateHUDCash(-cost);
                        }
                    }
                    break;
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_ANTI_MISSILE_TURRET:
                    LevelObject antiMissileTurret = new LevelObject(LevelObject.OBJECT_TYPE.ANTI_MISSILE_TURRET, new Fenlenia.CPointBase(position.x, position.y));
                    antiMissileTurret.SetStrength(multiplier);
                    antiMissileTurret.SetRange(size);
                    if (m_menuManager != null)
                    {
                        if (m_menuManager.GetCurrentMenu() != null)
                        {
                            if (m_menuManager.GetCurrentMenu().GetLevel() != null)
                            {
                                antiMissileTurret.UserPlaced = true;
                                m_menuManager.GetCurrentMenu().GetLevel().AddObject(antiMissileTurret);
                            }
                            m_menuManager.GetCurrentMenu().UpdateHUDCash(-cost);
                        }
                    }
                    break;
                // Delete tries user-placed obstacles first, then user-placed objects. Cash changes
                // only when one of them was found and removed. Clicking empty space costs nothing.
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_DELETE:
                    if (m_menuManager != null)
                    {
                        if (m_menuManager.GetCurrentMenu() != null)
                        {
                            if (m_menuManager.GetCurrentMenu().GetLevel() != null)
                            {
                                CVerletObstacle obstacle = m_menuManager.GetCurrentMenu().GetLevel().FindUserPlacedObstacleAtMouseLocation(position);
                                if (obstacle != null)
                                {
                                    m_menuManager.GetCurrentMenu().UpdateHUDCash(-cost);
                                    m_menuManager.GetCurrentMenu().GetLevel().RemoveObstacle(obstacle);
                                    break;
                                }
                                else
                                {
                                    // find an object
                                    LevelObject levelObject=m_menuManager.GetCurrentMenu().GetLevel().FindUserPlacedObjectAtMouseLocation(position);
                                    if (levelObject != null)
                                    {
                                        m_menuManager.GetCurrentMenu().UpdateHUDCash(-cost);
                                        m_menuManager.GetCurrentMenu().GetLevel().RemoveObject(levelObject);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // These device types are accepted but place nothing and cost nothing.
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_EPING_CANNON:
                    break;
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_DEFENSIVE_SHIELD:
                    break;
                case GameHUDButton.GAME_HUD_BUTTON_TYPE.BUTTON_MISSILE_RADAR:
                    break;
            }
        }

        /// <summary>
        /// Bullets are removed before the physics reset. Initialise after Clear leaves an empty,
        /// ready system rather than a torn-down one.
        /// </summary>
        void ClearLevel()
        {
            BulletManager.ClearBullets();
            physicsSystem.Clear();
            physicsSystem.Initialise();
        }

        /// <summary>
        /// Copies the HUD totals into PlayerInteraction before any menu change, because
        /// LevelFinishMenuInit reads them from there.
        /// </summary>
        public void GameEpingsAllSavedFunction()
        {
            PlayerInteraction.Instance.LevelFinishTime = m_menuManager.GetCurrentMenu().MenuGameHUD.GetGameTime();
            PlayerInteraction.Instance.LevelFinishEpingsSaved = m_menuManager.GetCurrentMenu().MenuGameHUD.EpingsTotalSaved;
            PlayerInteraction.Instance.LevelFinishCash = m_menuManager.GetCurrentMenu().MenuGameHUD.CashValue;
            PlayerInteraction.Instance.LevelFinishEpingsDropped = m_menuManager.GetCurrentMenu().GetLevel().GetDropPortalNumberEpingsDropped();

            // The next level is unlocked only when one exists. Both the level-choice menu and the
            // saved player data are updated, then the data is written at once.
            if (!String.IsNullOrEmpty(PlayerInteraction.Instance.LevelFinishNextTitle))
            {
                m_menuManager.GetMenu(MENU_LIST.ML_LEVEL_CHOICE).UnlockLevel(PlayerInteraction.Instance.LevelFinishNextFilepath);
                PlayerInteraction.Instance.UnlockLevel(PlayerInteraction.Instance.LevelFinishNextFilepath);
                PlayerInteraction.Instance.Serialize();
            }
            // Pausing stops physics updates, and the open message box also blocks Logic until the
            // player answers.
            physicsSystem.Paused = true;

            m_messageBox = new GUI.MessageBox(
                new Fenlenia.CPointBase(GetCorrectedPositionX(280), GetCorrectedPositionY(250)),
                new Fenlenia.CPointBase(GetCorrectedPositionX(200), GetCorrectedPositionY(60)),
                StringHelper.Get("GameLevelCompletedMessage"),
                MessageBoxLevelCompletedYes);
        }

        public void GameTimeRanOutFunction()
        {
            physicsSystem.Paused = true;

            m_messageBox = new GUI.MessageBox(
                new Fenlenia.CPointBase(GetCorrectedPositionX(280), GetCorrectedPositionY(250)),
                new Fenlenia.CPointBase(GetCorrectedPositionX(300), GetCorrectedPositionY(90)),
                StringHelper.Get("GameLevelFailedMessage"),
                MessageBoxRestartYes,
                MessageBoxQuitYes);
        }

        /// <summary>
        /// The level is cleared before switching, so the level-pass menu starts with an empty
        /// physics system.
        /// </summary>
        public void MessageBoxLevelCompletedYes()
        {
            m_messageBox = null;
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_PASS);
        }

        public void GameObjectHitActionFunction(CVerletObject.OBJECT_HIT_TYPE type)
        {
            switch (type)
            {
                case CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE:
                    m_menuManager.GetCurrentMenu().IncEpingsTotalSaved();
                    break;
            }
        }

        /// <summary>
        /// Scores are written before the level is cleared. Setting m_bClosed lets Run finish its
        /// current pass and then dispose the form.
        /// </summary>
        void ExitGame()
        {
            PlayerHighScoresList.Instance.Serialize();
            ClearLevel();
            m_bClosed = true;
        }

        /// <summary>
        /// Game logic runs only while the form is active and no message box is open. Tip text keeps
        /// updating before the pause check, so it still animates when the physics is paused.
        /// </summary>
        private void Logic(float deltaTime)
        {
            if (m_formActivated && m_messageBox==null)
            {
                m_lastDeltaTime = deltaTime;
                SoundManager.Instance().Update(deltaTime);

                if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
                {
                    // normal gameplay logic
                    m_menuManager.GetCurrentMenu().TipTextUpdate(deltaTime);
                }
                if (physicsSystem.Paused)
                    return;

                // is the tip text causing the pause?
                if (m_menuManager.GetCurrentMenu().TipTextCausesPaused() && m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
                    return;               
    
                physicsSystem.Update(deltaTime);
                m_menuManager.Update(deltaTime);

                m_staticDeltaTime += deltaTime;
                if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
                {
                    SpeechBubbleHUDManager.Instance().Update(deltaTime);
                }
                else if (m_menuManager.GetMenu() == MENU_LIST.ML_SPLASH || m_menuManager.GetMenu() == MENU_LIST.ML_CREDITS)
                {
                    // The splash and credits screens return to the main menu after 3 s of
                    // accumulated logic time. Time does not count while the form is inactive or a
                    // message box is open.
                    m_splashDeltaTime += deltaTime;
                    if (m_splashDeltaTime >= 3.0f)
                    {
                        m_splashDeltaTime = 0.0f;
                        m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
                    }
                }
            }
            else
            {
                if (m_formMoving)
                {
                    m_formMoving = false;
                    m_formActivated = true;
                }
            }
        }

        Fenlenia.CFenleniaTimer gameTimer;
        Fenlenia.CVerletSystemBase physicsSystem;
        float m_staticDeltaTime;
        float m_splashDeltaTime;

        MenuManager m_menuManager;
        bool m_mouseLeftDown;

        bool m_developerMode;
        GUI.MessageBox m_messageBox;
        LevelManager m_levelsManager;
        bool m_formActivated;
        float m_lastDeltaTime;

        /// <summary>
        /// Dragging the window stops game logic. The next Logic pass sees m_formMoving and
        /// reactivates, so the time spent moving is not simulated as a single large step.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            m_formActivated = false;
            m_formMoving = true;
        }

        /// <summary>
        /// Paint order sets the layering. Background, developer text and option highlights are
        /// drawn first. The menus go over them, then the game tips and speech bubbles, and the
        /// message box is drawn last, on top.
        /// </summary>
        void OnPaint(object sender, PaintEventArgs e)
        {
            SuspendLayout();
            e.Graphics.CompositingQuality = PlayerInteraction.Instance.CompositingQuality;
            e.Graphics.SmoothingMode = PlayerInteraction.Instance.SmoothingMode;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // only draw the area inside the client rectangle
            e.Graphics.SetClip(clipRect);

            if (PlayerInteraction.Instance.BackgroundIsLinear)
            {
                e.Graphics.Clear(PlayerInteraction.Instance.BackgroundColor);
            }
            else
            {
                // The brush is rebuilt only when the background colour changes; the brush's colours
                // are plain ARGB values, so the colours are compared as ARGB. It runs from
                // -height to +height, so the visible area shows the lower half. The top is a
                // halfway blend and the bottom is black.
                if (linearGradientBrush == null || linearGradientBrush.LinearColors[0].ToArgb() != PlayerInteraction.Instance.BackgroundColor.ToArgb())
                {
                    linearGradientBrush = new LinearGradientBrush(new Point(0, -ClientSize.Height), new Point(0, ClientSize.Height), PlayerInteraction.Instance.BackgroundColor, Color.Black);
                }
                e.Graphics.FillRectangle(linearGradientBrush, 0, 0, ClientSize.Width, ClientSize.Height);
            }           

            if (m_developerMode)
            {
                Fenlenia.CFenleniaRenderUtil.SetTextFont("Arial", 10);
                Fenlenia.CFenleniaRenderUtil.DrawString(e.Graphics, Fenlenia.CPointBase.ZERO, String.Format("FPS: {0}", gameTimer.GetFramesPerSecond()), Color.Yellow);
                Fenlenia.CFenleniaRenderUtil.DrawString(e.Graphics, new Fenlenia.CPointBase(0, GetCorrectedPositionY(16)), String.Format("Force: {0}, {1}", physicsSystem.GetForce().x, physicsSystem.GetForce().y), Color.Yellow);

                Fenlenia.CFenleniaRenderUtil.DrawString(e.Graphics, new Fenlenia.CPointBase(0, GetCorrectedPositionY(32)), String.Format("Mouse: {0}, {1}", (int)curMousePos.x, (int)curMousePos.y), Color.Yellow);
                if (m_menuManager.GetCurrentMenu().GetLevel()!=null)
                {
                    Fenlenia.CFenleniaRenderUtil.DrawString(e.Graphics, new Fenlenia.CPointBase(0, GetCorrectedPositionY(48)), String.Format("Objects: {0}, Total Objects: {1}, Points: {2}, Constraints: {3}", physicsSystem.GetNumObjects(), m_menuManager.GetCurrentMenu().GetLevel().GetDropPortalNumberEpingsDropped(), physicsSystem.GetNumPoints(), physicsSystem.GetNumConstraints()), Color.Yellow);
                }
            }

            if (m_menuManager.GetMenu() == MENU_LIST.ML_SPLASH || 
                m_menuManager.GetMenu() == MENU_LIST.ML_MAIN || 
                m_menuManager.GetMenu() == MENU_LIST.ML_CREDITS ||
                m_menuManager.GetMenu() == MENU_LIST.ML_OPTIONS ||
                m_menuManager.GetMenu() == MENU_LIST.ML_HELP_1 ||
                m_menuManager.GetMenu() == MENU_LIST.ML_HELP_2 ||
                m_menuManager.GetMenu() == MENU_LIST.ML_HELP_3 ||
                m_menuManager.GetMenu() == MENU_LIST.ML_HELP_4)
            {
                Fenlenia.CFenleniaRenderUtil.SetTextFont("Arial", 10);
                Fenlenia.CFenleniaRenderUtil.DrawStringRightAlign(e.Graphics, _windowBottomRightPos, String.Format("v{0}", Assembly.GetExecutingAssembly().GetName().Version.ToString(4)), Color.Yellow);
            }

            if (m_menuManager.GetMenu() == MENU_LIST.ML_SPLASH || m_menuManager.GetMenu() == MENU_LIST.ML_CREDITS)
            {
                Fenlenia.CFenleniaRenderUtil.SetTextFont("Arial", 16);
                Fenlenia.CFenleniaRenderUtil.DrawString(e.Graphics, new Fenlenia.CPointBase(GetCorrectedPositionX(450), GetCorrectedPositionY(10)), StringHelper.Get("CreditsMenuAudioLibraryLabel"), Color.Yellow);
                Fenlenia.CFenleniaRenderUtil.DrawImage(e.Graphics, global::Epings.Properties.Resources.irrklang_small, new Fenlenia.CPointBase(GetCorrectedPositionX(690), GetCorrectedPositionY(40)), new CPointBase(GetCorrectedPositionX(190), GetCorrectedPositionY(55)));
            }

            if (m_menuManager.GetMenu() == MENU_LIST.ML_OPTIONS)
            {
                Fenlenia.CPointBase startPos = new Fenlenia.CPointBase();
                Fenlenia.CPointBase endPos = new Fenlenia.CPointBase();

                float yPos = GetCorrectedPositionY(188);
                Fenlenia.CPointBase extraSize = new Fenlenia.CPointBase(0, 20);
                switch (PlayerInteraction.Instance.SmoothingMode)
                {
                    case System.Drawing.Drawing2D.SmoothingMode.HighSpeed:
                        startPos.x = GetCorrectedPositionX(365);
                        startPos.y = yPos;
                        endPos.x = GetCorrectedPositionX(420);
                        endPos.y = yPos;
                        break;

                    case System.Drawing.Drawing2D.SmoothingMode.AntiAlias:
                        startPos.x = GetCorrectedPositionX(435);
                        startPos.y = yPos;
                        endPos.x = GetCorrectedPositionX(528);
                        endPos.y = yPos;
                        break;

                    case System.Drawing.Drawing2D.SmoothingMode.HighQuality:
                        startPos.x = GetCorrectedPositionX(556);
                        startPos.y = yPos;
                        endPos.x = GetCorrectedPositionX(615);
                        endPos.y = yPos;
                        break;
                }

                // The highlight covers the chosen option plus 20 units of height, centred by
                // moving up 10. At scale 1, HighSpeed gives a rectangle at (365, 178), 55×20. A
                // smoothing mode outside these three leaves both points at zero.
                Fenlenia.CPointBase scale = endPos - startPos + extraSize;
                Fenlenia.CFenleniaRenderUtil.FillRectangle(e.Graphics, startPos - extraSize * 0.5f, scale, optionHighlightBrush);

                yPos = GetCorrectedPositionY(212);
                if (PlayerInteraction.Instance.BackgroundColor == Color.White || PlayerInteraction.Instance.BackgroundColor == Color.DimGray)
                {
                    startPos.x = GetCorrectedPositionX(365);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(430);
                    endPos.y = yPos;
                }
                else
                if (PlayerInteraction.Instance.BackgroundColor == Color.Black || PlayerInteraction.Instance.BackgroundColor == Color.DarkGray)
                {
                    startPos.x = GetCorrectedPositionX(436);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(502);
                    endPos.y = yPos;
                }
                else
                if (PlayerInteraction.Instance.BackgroundColor == Color.FromArgb(87, 108, 115) || PlayerInteraction.Instance.BackgroundColor == Color.LightBlue)
                {
                    startPos.x = GetCorrectedPositionX(506);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(565);
                    endPos.y = yPos;
                }
                else
                if (PlayerInteraction.Instance.BackgroundColor == Color.FromArgb(143, 108, 115) || PlayerInteraction.Instance.BackgroundColor == Color.LightPink)
                {
                    startPos.x = GetCorrectedPositionX(567);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(620);
                    endPos.y = yPos;
                }

                scale = endPos - startPos + extraSize;
                Fenlenia.CFenleniaRenderUtil.FillRectangle(e.Graphics, startPos - extraSize * 0.5f, scale, optionHighlightBrush);

                yPos = GetCorrectedPositionY(338);
                if (PlayerInteraction.Instance.SoundEnabled)
                {
                    startPos.x = GetCorrectedPositionX(365);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(410);
                    endPos.y = yPos;
                }
                else
                {
                    startPos.x = GetCorrectedPositionX(412);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(454);
                    endPos.y = yPos;
                }

                scale = endPos - startPos + extraSize;
                Fenlenia.CFenleniaRenderUtil.FillRectangle(e.Graphics, startPos - extraSize * 0.5f, scale, optionHighlightBrush);

                yPos = GetCorrectedPositionY(362);
                if (PlayerInteraction.Instance.MusicEnabled)
                {
                    startPos.x = GetCorrectedPositionX(365);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(410);
                    endPos.y = yPos;
                }
                else
                {
                    startPos.x = GetCorrectedPositionX(412);
                    startPos.y = yPos;
                    endPos.x = GetCorrectedPositionX(454);
                    endPos.y = yPos;
                }

                scale = endPos - startPos + extraSize;
                Fenlenia.CFenleniaRenderUtil.FillRectangle(e.Graphics, startPos - extraSize * 0.5f, scale, optionHighlightBrush);
            }
            
            // Menus are drawn over the option highlights, so the hatch sits behind the option
            // text.
            m_menuManager.Draw(e.Graphics);

            if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME && m_messageBox==null)
            {
                SpeechBubbleHUDManager.Instance().DrawBack(e.Graphics);
                m_menuManager.GetCurrentMenu().TipTextDraw(e.Graphics);
                SpeechBubbleHUDManager.Instance().DrawFront(e.Graphics);
            }

            if (m_messageBox != null)
            {
                m_messageBox.Draw(e.Graphics);
            }
            ResumeLayout();
        }

        /// <summary>
        /// Menus that take an init callback are rebuilt from scratch on entry. The level-choice and
        /// game menus start empty and are filled when a campaign or level is chosen.
        /// </summary>
        public void CreateMenu()
        {
            m_menuManager = new GUI.MenuManager(physicsSystem);

            // suslpash menu
            GUI.Menu menuSplash = m_menuManager.NewMenu(MENU_LIST.ML_SPLASH);
            menuSplash.AddButton(new GUI.Button(StringHelper.Get("SplashMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(250)), 80));
            menuSplash.AddButton(new GUI.Button(StringHelper.Get("SplashMenuSubHeader"), new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(350)), 15, "1979", Color.Yellow));
            menuSplash.AddButton(new GUI.Button(StringHelper.Get("SplashMenuVisitWebsiteLabel"), new Fenlenia.CPointBase(GetCorrectedPositionX(300), GetCorrectedPositionY(500)), 20, "Agency FB", Color.Yellow));
            menuSplash.AddHyperlink(new GUI.Hyperlink(StringHelper.Get("SplashMenuVisitWebsiteUrl"), new Fenlenia.CPointBase(GetCorrectedPositionX(365), GetCorrectedPositionY(500)), GetCorrectedPositionX(400), 20));
            m_menuManager.AddMenu(menuSplash);

            // main menu (initial)
            // Start	
            // Options	
            // Credits	
            // Editor	
            // 
            // Exit
            GUI.Menu menu = m_menuManager.NewMenu(MENU_LIST.ML_MAIN, MainMenuInit);
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuOptionStart"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200)), GetCorrectedPositionX(135), 20, StartButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuOptionOptions"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(230)), GetCorrectedPositionX(165), 20, OptionsButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuOptionCredits"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(260)), GetCorrectedPositionX(165), 20, CreditsButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuOptionEditor"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(290)), GetCorrectedPositionX(145), 20, EditorButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("MainMenuOptionExit"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(320)), GetCorrectedPositionX(95), 20, ExitButtonPressed));
            menu.AddLevel("./lvls/levelMainMenu.elf");
            m_menuManager.AddMenu(menu);


            // level type menu
            // Select level type
            // 
            // Tutorial Levels      
            // Custom Campaigns
            // 
            // Back
            GUI.Menu menuLevelType = m_menuManager.NewMenu(MENU_LIST.ML_LEVEL_TYPE);
            menuLevelType.AddButton(new GUI.Button(StringHelper.Get("LevelTypeMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menuLevelType.AddButton(new GUI.Button(StringHelper.Get("LevelTypeMenuSelectLevelTypeLabel"), new Fenlenia.CPointBase(GetCorrectedPositionX(160), GetCorrectedPositionY(140)), 20));
            menuLevelType.AddButton(new GUI.Button(StringHelper.Get("LevelTypeMenuOptionTutorial"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200)), GetCorrectedPositionX(190), 20, new GUI.Button.ButtonPressValueCallback(StartTypeButtonPressed), 1, LevelTypeButtonMouseOver, StringHelper.Get("LevelTypeMenuOptionTutorialDescription")));
            menuLevelType.AddButton(new GUI.Button(StringHelper.Get("LevelTypeMenuOptionCustom"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(230)), GetCorrectedPositionX(155), 20, new GUI.Button.ButtonPressValueCallback(StartTypeButtonPressed), 2, LevelTypeButtonMouseOver, StringHelper.Get("LevelTypeMenuOptionCustomDescription")));
            menuLevelType.AddButton(new GUI.Button(StringHelper.Get("LevelTypeMenuOptionBack"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(500)), GetCorrectedPositionX(120), 20, StartBackButtonPressed));
            menuLevelType.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(200)), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(300)), String.Empty, 16));
            m_menuManager.AddMenu(menuLevelType);

            GUI.Menu menuLevelCampaign = m_menuManager.NewMenu(MENU_LIST.ML_LEVEL_CAMPAIGN_CHOICE, LevelCampaignChoiceMenuInit);
            menuLevelCampaign.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(200)), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(300)), String.Empty, 16));
            m_menuManager.AddMenu(menuLevelCampaign);

            GUI.Menu menuLevelChoice = m_menuManager.NewMenu(MENU_LIST.ML_LEVEL_CHOICE);
            m_menuManager.AddMenu(menuLevelChoice);

            // Scores
            GUI.Menu menuScores = m_menuManager.NewMenu(MENU_LIST.ML_SCORES, ScoresMenuInit);
            m_menuManager.AddMenu(menuScores);

            GUI.Menu menuScoresOnline = m_menuManager.NewMenu(MENU_LIST.ML_SCORES_ONLINE, ScoresOnlineMenuInit);
            m_menuManager.AddMenu(menuScoresOnline);

            // Options
            GUI.Menu menuOptions = m_menuManager.NewMenu(MENU_LIST.ML_OPTIONS, OptionsMenuInit);
            m_menuManager.AddMenu(menuOptions);

            // Pass
            GUI.Menu menuLevelFinish = m_menuManager.NewMenu(MENU_LIST.ML_LEVEL_PASS, LevelFinishMenuInit);
            m_menuManager.AddMenu(menuLevelFinish);

            GUI.Menu menuCredits = m_menuManager.NewMenu(MENU_LIST.ML_CREDITS);
            menuCredits.AddButton(new GUI.Button(StringHelper.Get("CreditsMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(150)), 80));
            menuCredits.AddButton(new GUI.Button(StringHelper.Get("CreditsMenuSubHeader"), new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(250)), 15, "1979", Color.Yellow));
            menuCredits.AddButton(new GUI.Button(StringHelper.Get("CreditsMenuVisitWebsiteLabel"), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(560)), 20, "Agency FB", Color.Yellow));
            menuCredits.AddButton(new GUI.Button(StringHelper.Get("CreditsMenuCredits"), new Fenlenia.CPointBase(GetCorrectedPositionX(100), GetCorrectedPositionY(300)), 15, "Agency FB", Color.Yellow));
            menuCredits.AddHyperlink(new GUI.Hyperlink(StringHelper.Get("CreditsMenuVisitWebsiteUrl"), new Fenlenia.CPointBase(GetCorrectedPositionX(465), GetCorrectedPositionY(560)), GetCorrectedPositionX(400), 20));
            m_menuManager.AddMenu(menuCredits);

            GUI.Menu menuGame = m_menuManager.NewMenu(MENU_LIST.ML_GAME);
            m_menuManager.AddMenu(menuGame);
        }

        /// <summary>
        /// Menus are drawn in OnPaint, not as child controls. Controls.Clear only removes hosted
        /// WinForms controls, and entering the main menu reactivates logic.
        /// </summary>
        private void MainMenuInit()
        {
            Controls.Clear();
            m_formActivated = true;
        }

        /// <summary>
        /// Rebuilt on every entry. Category 1 bounces back to the main menu instead of listing
        /// campaigns. A new LevelManager replaces the one from the constructor each time.
        /// </summary>
        private void LevelCampaignChoiceMenuInit(int categoryType)
        {
            Controls.Clear();
            
            if (categoryType == 1)
            {
                StartBackButtonPressed();
                return;
            }
            
            GUI.Menu currentMenu = m_menuManager.GetCurrentMenu();
            currentMenu.ClearControls();
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelCampaignMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelCampaignMenuLabel"), new Fenlenia.CPointBase(GetCorrectedPositionX(100), GetCorrectedPositionY(140)), 20));
            currentMenu.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(200)), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(300)), String.Empty, 16));
            m_levelsManager = new LevelManager(global::Epings.Core.FolderHelper.GetLevelsFolder());

            List<LevelLayout> layoutList=m_levelsManager.GetLayoutForCategory((LevelManager.CATEGORY_TYPES)categoryType);
            // With no layouts, a message replaces the list and the description field is hidden so
            // no stale text shows.
            if (layoutList.Count == 0)
            {
                switch ((LevelManager.CATEGORY_TYPES)categoryType)
                {
                    case LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL:
                    case LevelManager.CATEGORY_TYPES.CATEGORY_FREEFALL:
                    case LevelManager.CATEGORY_TYPES.CATEGORY_TIMETRIAL:
                        currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelCampaignMenuNoCampaignSetsMessage"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200)), 14));
                        currentMenu.HideStaticTextField("mainTextField");
                        break;
                    case LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM:
                        currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelCampaignMenuNoCustomCampaignSetsMessage"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200)), 14));
                        currentMenu.HideStaticTextField("mainTextField");
                        break;
                }
            }
            else
            {
                currentMenu.ShowStaticTextField("mainTextField");
                switch ((LevelManager.CATEGORY_TYPES)categoryType)
                {
                    case LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL:
                    case LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM:
                    case LevelManager.CATEGORY_TYPES.CATEGORY_TIMETRIAL:
                        for (int loop = 0; loop < layoutList.Count; loop++)
                        {
                            // The loop index is passed as the button value, so
                            // LevelCampaignButtonPressed receives the layout's position within its
                            // category. Rows are 20 scaled units apart, starting at y = 200.
                            currentMenu.AddButton(new GUI.Button(layoutList[loop].GetCampaignName(), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200 + loop * 20f)), GetCorrectedPositionX(300), 14, LevelCampaignButtonPressed, categoryType, loop, LevelCampaignSelectionButtonMouseOver, layoutList[loop].GetCampaignDesc()));
                        }
                        break;
                }
            }
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelCampaignMenuOptionBackLevelTypeMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(500)), GetCorrectedPositionX(120), 20, LevelCampaignSelectionBackButtonPressed));
        }

        private void LevelCampaignSelectionBackButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
        }

        private void StartButtonPressed()
        {
            Controls.Clear();
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
        }

        private void ScoresButtonPressed()
        {
            Controls.Clear();
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_SCORES);
        }

        /// <summary>
        /// value is the layout index within categoryType. The level-choice menu is filled here
        /// after the switch, because that menu was created empty.
        /// </summary>
        private void LevelCampaignButtonPressed(int categoryType, int value)
        {
            Controls.Clear();            
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_CHOICE, value);
            GUI.Menu currentMenu = m_menuManager.GetCurrentMenu();
            currentMenu.ClearControls();
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelMenuDescription"), new Fenlenia.CPointBase(GetCorrectedPositionX(220), GetCorrectedPositionY(140)), 20));
            currentMenu.AddStaticTextField(new GUI.StaticTextField("lvlThumbnail", new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(180)), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(300)), String.Empty, 16));
            currentMenu.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(350), GetCorrectedPositionY(480)), new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(100)), String.Empty, 16));

            if (m_levelsManager != null)
            {
                List<LevelLayout.LevelInformation> layoutLevelList = m_levelsManager.GetLevelsListForLayout((LevelManager.CATEGORY_TYPES)categoryType, value);
                if (layoutLevelList != null)
                {
                    for (int loop = 0; loop < layoutLevelList.Count; loop++)
                    {
                        // The first level of a layout is always unlocked in the player data. This
                        // change is not written to disk here.
                        if (loop==0)
                        {
                            PlayerInteraction.Instance.UnlockLevel(layoutLevelList[0].GetLevelFilepath());
                        }
                        currentMenu.AddButton(new GUI.Button(layoutLevelList[loop].GetLevelName(), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(200 + loop * 20f)), GetCorrectedPositionX(300), 14, StartLevelButton, layoutLevelList[loop].GetLevelFilepath(), LevelSelectionButtonMouseOver, layoutLevelList[loop].GetLevelDesc(), true, layoutLevelList[loop].GetLevelLocked()));
                    }
                }
            }
            currentMenu.AddButton(new GUI.Button(StringHelper.Get("LevelMenuOptionBackMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(30), GetCorrectedPositionY(500)), GetCorrectedPositionX(120), 20, LevelSelectionBackButtonPressed));
        }

        /// <summary>
        /// A locked level is ignored silently. If the file fails to load, a message box is shown
        /// and the current menu stays as it is.
        /// </summary>
        private void StartLevelButton(string levelFilepath)
        {
            if (PlayerInteraction.Instance.IsLevelLocked(levelFilepath))
            {
                return;
            }

            Controls.Clear();
            GUI.Menu gameMenu=m_menuManager.GetMenu(MENU_LIST.ML_GAME);
            if (!gameMenu.AddLevel(levelFilepath))
            {
                m_messageBox = new GUI.MessageBox(
                    new Fenlenia.CPointBase(GetCorrectedPositionX(200), GetCorrectedPositionY(250)), 
                    new Fenlenia.CPointBase(GetCorrectedPositionX(400), GetCorrectedPositionY(120)), 
                    StringHelper.Get("StartGameErrorLoadingLevelMessage"),
                    MessageBoxLevelLoadFailOk);
                return;
            }
            gameMenu.ResetTipText();
            SoundManager.Instance().PauseAllSounds();

            // Finish data is reset here for every start. The next and previous file paths are
            // looked up by the title set just above, so that title must be assigned first.
            PlayerInteraction.Instance.LevelFinishEpingsDied = 0;
            PlayerInteraction.Instance.LevelReset();
            PlayerInteraction.Instance.LevelFinishTitle = m_levelsManager.GetLevelTitleByFilename(levelFilepath);
            PlayerInteraction.Instance.LevelFinishNextTitle=m_levelsManager.GetNextLevelTitleByFilename(levelFilepath);
            PlayerInteraction.Instance.LevelFinishPrevTitle = m_levelsManager.GetPreviousLevelTitleByFilename(levelFilepath);
            PlayerInteraction.Instance.LevelFinishNextFilepath = m_levelsManager.GetNextLevelFilenameByTitle(PlayerInteraction.Instance.LevelFinishTitle);
            PlayerInteraction.Instance.LevelFinishPrevFilepath = m_levelsManager.GetPreviousLevelFilenameByTitle(PlayerInteraction.Instance.LevelFinishTitle);
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_GAME);
        }

        private void MessageBoxLevelLoadFailOk()
        {
            m_messageBox = null;
        }

        private void LevelTypeButtonMouseOver()
        {
            Controls.Clear();
            GUI.Menu menu=m_menuManager.GetMenu(m_menuManager.GetMenu());
            menu.UpdateStaticTextField("mainTextField", menu.GetButtonStringUnderMouse());
        }

        private void LevelCampaignSelectionButtonMouseOver()
        {
            Controls.Clear();
            GUI.Menu menu = m_menuManager.GetMenu(m_menuManager.GetMenu());
            menu.UpdateStaticTextField("mainTextField", menu.GetButtonStringUnderMouse());
        }

        /// <summary>
        /// Hovering over a level is what configures the game HUD for that level, because SetGameHUD
        /// is not called when the button is pressed. Next and previous on the finish screen call
        /// SetGameHUD themselves for this reason.
        /// </summary>
        private void LevelSelectionButtonMouseOver()
        {
            Controls.Clear();
            GUI.Menu menu = m_menuManager.GetMenu(m_menuManager.GetMenu());            
            GUI.Button button = m_menuManager.GetCurrentMenu().GetButtonUnderMouse();
            if (button != null)
            {
                LevelLayout.LevelInformation information=m_levelsManager.GetLevelWithTitleAndFilename(button.GetText(), button.ButtonPressValueStr);
                if (information!=null)
                {
                    GUI.Menu gameMenu = m_menuManager.GetMenu(MENU_LIST.ML_GAME);
                    gameMenu.SetGameHUD(information, GameHUDDeviceDropCallback, GameEpingsAllSavedFunction, GameHUDMenuButtonClickCallback, GameTimeRanOutFunction);

                    menu.UpdateStaticTextFieldThumb("lvlThumbnail", information.GetLevelThumbnail(physicsSystem, m_lastDeltaTime));
                }
            }
            menu.UpdateStaticTextField("mainTextField", menu.GetButtonStringUnderMouse());
        }

        /// <summary>
        /// Value 1 means tutorial. High scores are kept, and the campaign choice is skipped by
        /// opening layout 0 directly. Every other type turns high scores off.
        /// </summary>
        private void StartTypeButtonPressed(int value)
        {
            Controls.Clear();
            if (value == 1)
            {
                // keep track of high scores for tutorials
                PlayerHighScoresList.Instance.SetAcceptHighScores();
                LevelCampaignButtonPressed(value, 0);
            }
            else
            {
                PlayerHighScoresList.Instance.SetRejectHighScores();
                m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_CAMPAIGN_CHOICE, value);
            }
        }

        private void LevelSelectionBackButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
        }

        private void StartBackButtonPressed()
        {
            Controls.Clear();
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
        }

        private void HelpButtonPressed()
        {
            Controls.Clear();
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_1);
        }

        private void SwitchOnlineScoresMenuButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_SCORES_ONLINE);
        }

        private void SwitchLocalScoresMenuButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_SCORES);
        }

        private void HelpMenuButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
        }

        private void GameResumeButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_GAME);
        }

        private void HelpNext2ButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_2);
        }

        private void HelpNext3ButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_3);
        }

        private void HelpBack1ButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_1);
        }

        private void HelpBack2ButtonPressed()
        {
            Controls.Clear();
            m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_2);
        }

        private void CreditsButtonPressed()
        {
            Controls.Clear();
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_CREDITS);
        }

        /// <summary>
        /// editor.Run blocks until the editor's own loop ends. Meanwhile this form is hidden, its logic
        /// is stopped and sound is muted. Afterwards sound and music are restored from the saved
        /// preferences, not from their state before.
        /// </summary>
        private void EditorButtonPressed()
        {
            Controls.Clear();
            m_formActivated = false;

            // mute all sounds while we're in the editor
            SoundManager.Instance().PauseAll();
            SoundManager.Instance().EnableMusic = false;
            SoundManager.Instance().EnableSound = false;

            Hide();
            BulletManager.ClearBullets();
            // The editor's loop runs inside this click; the release that follows must not
            // press the Editor button a second time.
            m_mouseLeftDown = false;
            
            EpingsLevelEditor editor = new EpingsLevelEditor();
            editor.Run();
            editor.Close();
            m_formActivated = true;

            // resore who knows if we should play them or not
            SoundManager.Instance().EnableMusic = PlayerInteraction.Instance.MusicEnabled;
            SoundManager.Instance().EnableSound = PlayerInteraction.Instance.SoundEnabled;
            SoundManager.Instance().ResumeAll();

            Show();
            BringToFront();
            Select();
        }

        private void ExitButtonPressed()
        {
            m_formActivated = false;
            m_messageBox = new GUI.MessageBox(
                new Fenlenia.CPointBase(GetCorrectedPositionX(225), GetCorrectedPositionY(250)), 
                new Fenlenia.CPointBase(GetCorrectedPositionX(310), GetCorrectedPositionY(60)), 
                StringHelper.Get("EpingsInputPromptQuitMessage"),
                MessageBoxQuitYes,
                MessageBoxQuitNo);
        }

        /// <summary>
        /// The result depends on the current menu. From the game it returns to the main menu. From
        /// the main menu it quits. In any other menu nothing happens and the box stays open.
        /// </summary>
        void MessageBoxQuitYes()
        {
            switch (m_menuManager.GetMenu())
            {
                case MENU_LIST.ML_GAME:
                    m_formActivated = true;
                    SoundManager.Instance().ResumeAll();
                    ClearLevel();
                    m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
                    m_messageBox = null;
                    break;
                case MENU_LIST.ML_MAIN:
                    m_messageBox=null;
                    ExitGame();
                    break;
            }
        }

        void MessageBoxQuitNo()
        {
            m_messageBox = null;
            m_formActivated = true;
            SoundManager.Instance().ResumeAll();
        }

        /// <summary>
        /// Restart goes through StartLevelButton with the same file, so the lock check, reload,
        /// stat reset and level clear all run again.
        /// </summary>
        void MessageBoxRestartYes()
        {
            m_formActivated = true;
            m_messageBox = null;
            GUI.Menu gameMenu = m_menuManager.GetMenu(MENU_LIST.ML_GAME);
            StartLevelButton(gameMenu.GetLevel().LevelFilepath);
        }

        void MessageBoxRestartNo()
        {
            m_messageBox = null;
            m_formActivated = true;
            SoundManager.Instance().ResumeAll();
        }

        public MenuManager MenuManager()
        {
            return m_menuManager;
        }

        /// <summary>
        /// Layout values are written for 800×600 and multiplied by the scale here; for example, at
        /// a scale of 1.25, 800 becomes 1000.
        /// </summary>
        public static float GetCorrectedPositionX(float x)
        {
            return x * mScaleX;
        }

        public static float GetCorrectedPositionY(float y)
        {
            return y * mScaleY;
        }

        /// <summary>
        /// Option changes below only update PlayerInteraction. The next OnPaint picks them up, and
        /// they are written to disk only when leaving through this menu's back button.
        /// </summary>
        void OptionsButtonPressed()
        {
            ClearLevel();
            m_menuManager.ChangeMenu(MENU_LIST.ML_OPTIONS);
        }

        void OptionsMenuBackButtonPressed()
        {
            PlayerInteraction.Instance.Serialize();
            m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
        }                

        void OptionsMenuInit()
        {
            GUI.Menu menu = m_menuManager.GetMenu(MENU_LIST.ML_OPTIONS);
            menu.ClearControls();
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menu.AddLevel("./lvls/levelOptionsMenu.elf");

            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuOptionBackToMainMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(550)), GetCorrectedPositionX(300), 20, OptionsMenuBackButtonPressed));
            String optionsLabelText = StringHelper.Get("OptionsMenuLabels");
            menu.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(150), GetCorrectedPositionY(150)), new Fenlenia.CPointBase(GetCorrectedPositionX(500), GetCorrectedPositionY(150)), optionsLabelText, 16));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuGraphicsDetailLow"), new Fenlenia.CPointBase(GetCorrectedPositionX(370), GetCorrectedPositionY(174)), "Agency FB", GetCorrectedPositionX(50), 22.0f, 16, optionsMenuGraphicsDetail, 0));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuGraphicsDetailMedium"), new Fenlenia.CPointBase(GetCorrectedPositionX(440), GetCorrectedPositionY(174)), "Agency FB", GetCorrectedPositionX(90), 22.0f, 16, optionsMenuGraphicsDetail, 1));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuGraphicsDetailHigh"), new Fenlenia.CPointBase(GetCorrectedPositionX(560), GetCorrectedPositionY(174)), "Agency FB", GetCorrectedPositionX(60), 22.0f, 16, optionsMenuGraphicsDetail, 2));

            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuBackgroundColorGray"), new Fenlenia.CPointBase(GetCorrectedPositionX(370), GetCorrectedPositionY(198)), "Agency FB", GetCorrectedPositionX(50), 22.0f, 16, optionsMenuBackgroundColor, 0));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuBackgroundColorBlack"), new Fenlenia.CPointBase(GetCorrectedPositionX(440), GetCorrectedPositionY(198)), "Agency FB", GetCorrectedPositionX(60), 22.0f, 16, optionsMenuBackgroundColor, 1));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuBackgroundColorBlue"), new Fenlenia.CPointBase(GetCorrectedPositionX(510), GetCorrectedPositionY(198)), "Agency FB", GetCorrectedPositionX(50), 22.0f, 16, optionsMenuBackgroundColor, 2));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuBackgroundColorPink"), new Fenlenia.CPointBase(GetCorrectedPositionX(570), GetCorrectedPositionY(198)), "Agency FB", GetCorrectedPositionX(50), 22.0f, 16, optionsMenuBackgroundColor, 3));

            String audioLabelText = StringHelper.Get("OptionsMenuAudioOptionsLabels");
            menu.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(150), GetCorrectedPositionY(300)), new Fenlenia.CPointBase(GetCorrectedPositionX(500), GetCorrectedPositionY(100)), audioLabelText, 16));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuSoundOn"), new Fenlenia.CPointBase(GetCorrectedPositionX(370), GetCorrectedPositionY(324)), "Agency FB", GetCorrectedPositionX(35), 22.0f, 16, optionsMenuAudioSound, 0));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuSoundOff"), new Fenlenia.CPointBase(GetCorrectedPositionX(415), GetCorrectedPositionY(324)), "Agency FB", GetCorrectedPositionX(40), 22.0f, 16, optionsMenuAudioSound, 1));

            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuMusicOn"), new Fenlenia.CPointBase(GetCorrectedPositionX(370), GetCorrectedPositionY(348)), "Agency FB", GetCorrectedPositionX(35), 22.0f, 16, optionsMenuAudioMusic, 0));
            menu.AddButton(new GUI.Button(StringHelper.Get("OptionsMenuMusicOff"), new Fenlenia.CPointBase(GetCorrectedPositionX(415), GetCorrectedPositionY(348)), "Agency FB", GetCorrectedPositionX(40), 22.0f, 16, optionsMenuAudioMusic, 1));
        }

        /// <summary>
        /// 0, 1 and 2 are the low, medium and high detail buttons. Each sets both the smoothing and
        /// the compositing quality. Other values change nothing.
        /// </summary>
        void optionsMenuGraphicsDetail(int graphicsDetail)
        {
            switch (graphicsDetail)
            {
                case 0:
                    PlayerInteraction.Instance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                    PlayerInteraction.Instance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                    break;
                case 1:
                    PlayerInteraction.Instance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    PlayerInteraction.Instance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
                    break;
                case 2:
                    PlayerInteraction.Instance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    PlayerInteraction.Instance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    break;
            }
        }

        void optionsMenuBackgroundColor(int backgroundColor)
        {
            switch (backgroundColor)
            {
                case 0:
                    PlayerInteraction.Instance.BackgroundColor = Color.White;
                    break;
                case 1:
                    PlayerInteraction.Instance.BackgroundColor = Color.Black;
                    break;
                case 2:
                    PlayerInteraction.Instance.BackgroundColor = Color.LightBlue;
                    break;
                case 3:
                    PlayerInteraction.Instance.BackgroundColor = Color.FromArgb(143, 108, 115);
                    break;
            }
        }

        void optionsMenuBackgroundStyle(int backgroundStyle)
        {
            if (backgroundStyle == 0)
            {
                PlayerInteraction.Instance.BackgroundIsLinear = true;
            }
            else
            {
                PlayerInteraction.Instance.BackgroundIsLinear = false;
            }
        }

        void optionsMenuAudioSound(int sound)
        {
            if (sound == 0)
            {
                PlayerInteraction.Instance.SoundEnabled = true;
            }
            else
            {
                PlayerInteraction.Instance.SoundEnabled = false;
            }
        }

        void optionsMenuAudioMusic(int music)
        {
            if (music == 0)
            {
                PlayerInteraction.Instance.MusicEnabled = true;
            }
            else
            {
                PlayerInteraction.Instance.MusicEnabled = false;
            }
        }        

        /// <summary>
        /// Scores are reloaded from storage each time the menu opens. Ranks start at 1. The format
        /// zero-pads to a rank of 2 digits, cash of 5 and saved count of 4; for example, rank 3 with 1200 cash
        /// shows "03 ... - 01200".
        /// </summary>
        void ScoresMenuInit()
        {
            GUI.Menu menu = m_menuManager.GetMenu(MENU_LIST.ML_SCORES);
            menu.ClearControls();
            menu.AddButton(new GUI.Button(StringHelper.Get("ScoresMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menu.AddButton(new GUI.Button(StringHelper.Get("ScoresMenuOptionSwitchOnlineScoresMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(150)), GetCorrectedPositionX(520), 20, SwitchOnlineScoresMenuButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("ScoresMenuOptionBackMainMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(550)), GetCorrectedPositionX(300), 20, HelpMenuButtonPressed));

            // local scores
            PlayerHighScoresList.Instance.Deserialize();

            int scoreCount=0;
            foreach (PlayerHighScore scoreItem in PlayerHighScoresList.Instance.HighScoreList)
            {
                menu.AddButton(new GUI.Button(String.Format("{0:D2} \"{1}\" - {2:D5}\t{3}\t{4:D4}", scoreCount + 1, scoreItem.Name, scoreItem.TotalCash, scoreItem.GetTotalTime(), scoreItem.TotalEpingsSaved), new Fenlenia.CPointBase(GetCorrectedPositionX(130), GetCorrectedPositionY(200 + scoreCount * 20f)), 0f, 16, (GUI.Button.ButtonPressCallback)null));
                scoreCount++;
            }
        }

        void ScoresOnlineMenuInit()
        {
            GUI.Menu menu = m_menuManager.GetMenu(MENU_LIST.ML_SCORES_ONLINE);
            menu.ClearControls();
            menu.AddButton(new GUI.Button(StringHelper.Get("OnlineScoresTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menu.AddButton(new GUI.Button(StringHelper.Get("OnlineScoresOptionSwitchScoresMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(150)), GetCorrectedPositionX(510), 20, SwitchLocalScoresMenuButtonPressed));
            menu.AddButton(new GUI.Button(StringHelper.Get("OnlineScoresOptionBackMainMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(550)), GetCorrectedPositionX(300), 20, HelpMenuButtonPressed));

            // html page
            menu.AddWebBrowser(this, "browser", new Fenlenia.CPointBase(100, 200), new Fenlenia.CPointBase(600, 300), StringHelper.Get("OnlineScoresWebsiteUrl"));
        }

        public MainForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
           
            Text = StringHelper.Get("GameFormTitle");

            // The update check runs on a worker thread. Its completion handler is posted back to
            // this form's thread, so it only runs when DoEvents in Run pumps messages.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();

            // Defaults are set first so that the values read by Deserialize override them.
            PlayerInteraction.Instance.SetupDefaults();
            PlayerInteraction.Instance.Deserialize();
            PlayerInteraction.Instance.MainForm = this;

            // scale the size of the window by the DPI
            mScaleX = AutoScaleDimensions.Width / 6; // width
            mScaleY = AutoScaleDimensions.Height / 13; // height
            
            // The layout is designed for an 800×600 client area, multiplied by the scale. The
            // window Size adds 24 scaled units of height over the client area.
            ClientSize = new Size((int)GetCorrectedPositionX(800), (int)GetCorrectedPositionY(600));
            Size = new Size((int)GetCorrectedPositionX(800), (int)GetCorrectedPositionY(624));

            // The physics system must exist before CreateMenu, because MenuManager is built around
            // it.
            physicsSystem = new Fenlenia.CVerletSystemBase(GameObjectHitActionFunction);
            physicsSystem.Initialise();

            curMousePos = new Fenlenia.CPointBase(0, 0);

            Fenlenia.CFenleniaRenderUtil.SetTextFont("1979", 100);

            m_mouseLeftDown = false;
            CreateMenu();

            m_staticDeltaTime = 0.0f;

            // if the folder doesn't exist, tell the user and pull the plug
            if (!Directory.Exists(FolderHelper.GetLocalAppDataEpingsFolder()))
            {
                System.Windows.Forms.MessageBox.Show(StringHelper.Get("GameLevelFolderNotFoundMessage"), StringHelper.Get("GameLevelFolderNotFoundTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                m_bClosed = true;
                return;
            }

            m_levelsManager = new LevelManager(global::Epings.Core.FolderHelper.GetLevelsFolder());

            Show();

            // start some music
            SoundManager.Instance().PlayMusic("./sfx/Epings_01.ogg");

            gameTimer = new CFenleniaTimer();
            gameTimer.Reset();
            // Primes the timer so that the first GetDeltaTime in Run measures from this point and
            // not from construction.
            gameTimer.GetDeltaTime();

            m_splashDeltaTime = 0.0f;
            // Opaque skips the background erase, because OnPaint always covers the whole client
            // area itself. Together with double buffering this avoids flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        class UpdateResult
        {
            public enum UpdateTypes
            {
                None,
                NewApplicationUpdate,
                NewLevelUpdate
            }

            public UpdateResult(UpdateTypes type)
            {
                UpdateType = type;

            }

            public UpdateTypes UpdateType
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Runs on the form's thread via DoEvents. Reading e.Result rethrows if DoWork threw.
        /// Accepting the update dialog ends the game loop.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdateResult result=e.Result as UpdateResult;
            if (result != null)
            {
                switch (result.UpdateType)
                {
                    case UpdateResult.UpdateTypes.NewApplicationUpdate:
                        m_formActivated = false;
                        FormUpdateAvailable updateForm = new FormUpdateAvailable();
                        if (updateForm.ShowDialog() == DialogResult.OK)
                        {
                            m_bClosed = true;
                        }
                        break;
                    case UpdateResult.UpdateTypes.NewLevelUpdate:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and must not touch the form.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = new UpdateResult(UpdateResult.UpdateTypes.None);
            if (Patcher.CheckNewUpdate())
            {
                e.Result = new UpdateResult(UpdateResult.UpdateTypes.NewApplicationUpdate);
                return;
            }
            if (Patcher.CheckNewLevels())
            {
                e.Result = new UpdateResult(UpdateResult.UpdateTypes.NewLevelUpdate);
            }
        }

        /// <summary>
        /// Maps a mouse point from the real client size into the scaled 800×600 space. For example,
        /// a client 1600 wide at scale 1 gives a ratio of 2, so x = 400 becomes 200. The point
        /// passed in is changed in place and also returned, so callers passing curMousePos leave
        /// that field rescaled.
        /// </summary>
        Fenlenia.CPointBase ResizeToClientWindow(Fenlenia.CPointBase point)
        {
            point.x /= ClientSize.Width / GetCorrectedPositionX(800);
            point.y /= ClientSize.Height / GetCorrectedPositionY(600);
            return point;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Pins the client area back to the scaled 800×600 after any resize. The scale ratio used
        /// in ResizeToClientWindow therefore normally stays at 1.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            ClientSize = new Size((int)GetCorrectedPositionX(800), (int)GetCorrectedPositionY(600));
        }

        /// <summary>
        /// Losing focus stops logic and sound, and regaining it resumes both.
        /// </summary>
        private void OnDeactivated(object sender, EventArgs e)
        {
            m_formActivated = false;
            SoundManager.Instance().PauseAll();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            m_formActivated = true;
            SoundManager.Instance().ResumeAll();
        }

        /// <summary>
        /// The previous and next buttons appear only when the matching file path is not null.
        /// </summary>
        public void LevelFinishMenuInit()
        {
            GUI.Menu menu = m_menuManager.GetMenu(MENU_LIST.ML_LEVEL_PASS);
            menu.ClearControls();
            menu.AddButton(new GUI.Button(StringHelper.Get("LevelFinishedMenuTitle"), new Fenlenia.CPointBase(GetCorrectedPositionX(80), GetCorrectedPositionY(50)), 80));
            menu.AddButton(new GUI.Button(StringHelper.Get("LevelFinishedMenuOptionBackLevelSelectionMenu"), new Fenlenia.CPointBase(GetCorrectedPositionX(20), GetCorrectedPositionY(550)), GetCorrectedPositionX(580), 20, LevelFinishedBackButtonPressed));

            if (PlayerInteraction.Instance.LevelFinishPrevFilepath!=null)
            {
                menu.AddButton(new GUI.Button(StringHelper.Get("LevelFinishedMenuOptionPreviousLevel"), new Fenlenia.CPointBase(GetCorrectedPositionX(35), GetCorrectedPositionY(450)), GetCorrectedPositionX(370), 20, LevelFinishedPrevButtonPressed, LevelFinishedButtonMouseOver, String.Format(StringHelper.Get("LevelFinishedMenuPreviousLevelName"), PlayerInteraction.Instance.LevelFinishPrevTitle)));
            }

            if (PlayerInteraction.Instance.LevelFinishNextFilepath != null)
            {
                menu.AddButton(new GUI.Button(StringHelper.Get("LevelFinishedMenuOptionNextLevel"), new Fenlenia.CPointBase(GetCorrectedPositionX(480), GetCorrectedPositionY(450)), GetCorrectedPositionX(285), 20, LevelFinishedNextButtonPressed, LevelFinishedButtonMouseOver, String.Format(StringHelper.Get("LevelFinishedMenuNextLevelName"), PlayerInteraction.Instance.LevelFinishNextTitle)));
            }
            String statisticsText = StringHelper.Get("LevelFinishedMenuLevelStatistics");
            statisticsText = String.Format(statisticsText, 
                PlayerInteraction.Instance.LevelFinishTitle,
                PlayerInteraction.Instance.LevelFinishTime,
                PlayerInteraction.Instance.LevelFinishCash,
                PlayerInteraction.Instance.LevelFinishEpingsSaved,
                PlayerInteraction.Instance.LevelFinishEpingsDied,
                ((float)PlayerInteraction.Instance.LevelFinishEpingsSaved / (PlayerInteraction.Instance.LevelFinishEpingsSaved + PlayerInteraction.Instance.LevelFinishEpingsDied))*100.0f);
            menu.AddStaticTextField(new GUI.StaticTextField("mainTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(150), GetCorrectedPositionY(150)), new Fenlenia.CPointBase(GetCorrectedPositionX(500), GetCorrectedPositionY(250)), statisticsText, 16));
            menu.AddStaticTextField(new GUI.StaticTextField("levelTextField", new Fenlenia.CPointBase(GetCorrectedPositionX(150), GetCorrectedPositionY(350)), new Fenlenia.CPointBase(GetCorrectedPositionX(500), GetCorrectedPositionY(50)), " ", 16));
        }

        public void LevelFinishedBackButtonPressed()
        {
            m_menuManager.GetCurrentMenu().UnlockLevel(PlayerInteraction.Instance.LevelFinishNextFilepath);
            m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_CHOICE);
        }

        /// <summary>
        /// The HUD is set up here because hover never happened for this level. Empty or null paths
        /// are ignored.
        /// </summary>
        public void LevelFinishedNextButtonPressed()
        {
            if (PlayerInteraction.Instance.LevelFinishNextFilepath != null)
            {
                if (PlayerInteraction.Instance.LevelFinishNextFilepath.Length > 0)
                {
                    LevelLayout.LevelInformation information = m_levelsManager.GetLevelWithTitleAndFilename(PlayerInteraction.Instance.LevelFinishNextTitle, PlayerInteraction.Instance.LevelFinishNextFilepath);
                    if (information != null)
                    {
                        GUI.Menu gameMenu = m_menuManager.GetMenu(MENU_LIST.ML_GAME);
                        gameMenu.SetGameHUD(information, GameHUDDeviceDropCallback, GameEpingsAllSavedFunction, GameHUDMenuButtonClickCallback, GameTimeRanOutFunction);
                    }
                    StartLevelButton(PlayerInteraction.Instance.LevelFinishNextFilepath);                
                    PlayerInteraction.Instance.LevelReset();
                }
            }
        }

        public void LevelFinishedButtonMouseOver()
        {
            GUI.Menu menu = m_menuManager.GetMenu(MENU_LIST.ML_LEVEL_PASS);
            menu.UpdateStaticTextField("levelTextField", menu.GetButtonStringUnderMouse());
        }

        public void LevelFinishedPrevButtonPressed()
        {
            if (PlayerInteraction.Instance.LevelFinishPrevFilepath != null)
            {
                if (PlayerInteraction.Instance.LevelFinishPrevFilepath.Length > 0)
                {
                    LevelLayout.LevelInformation information = m_levelsManager.GetLevelWithTitleAndFilename(PlayerInteraction.Instance.LevelFinishPrevTitle, PlayerInteraction.Instance.LevelFinishPrevFilepath);
                    if (information != null)
                    {
                        GUI.Menu gameMenu = m_menuManager.GetMenu(MENU_LIST.ML_GAME);
                        gameMenu.SetGameHUD(information, GameHUDDeviceDropCallback, GameEpingsAllSavedFunction, GameHUDMenuButtonClickCallback, GameTimeRanOutFunction);
                    }
                    StartLevelButton(PlayerInteraction.Instance.LevelFinishPrevFilepath);
                    PlayerInteraction.Instance.LevelReset();
                }
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(596, 465);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Epings - by Sam Example";
            this.Activated += new EventHandler(OnActivated);
            this.Deactivate += new EventHandler(OnDeactivated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnClosedEvent);
            this.Paint += new PaintEventHandler(OnPaint);
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.KeyPress += new KeyPressEventHandler(OnKeyPress);
            this.KeyUp += new KeyEventHandler(OnKeyUp);
            this.MouseDown += new MouseEventHandler(OnMouseDown);
            this.MouseMove += new MouseEventHandler(OnMouseMove);
            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.MouseWheel += new MouseEventHandler(OnMouseWheel);
            this.Resize += new EventHandler(OnResize);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private IContainer components=null;

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape goes back one level from the level and campaign choice menus and asks before
            // quitting from the main menu. Every other menu goes straight to the main menu.
            if (e.KeyChar == (char)Keys.Escape)
            {
                if (m_menuManager.GetMenu() == MENU_LIST.ML_LEVEL_CHOICE)
                {
                    // change from level selection to level type menu
                    ClearLevel();
                    m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
                }
                else
                if (m_menuManager.GetMenu()==MENU_LIST.ML_LEVEL_CAMPAIGN_CHOICE)
                {
                    // change from level campaign selection to level type menu
                    ClearLevel();
                    m_menuManager.ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
                }
                else
                if (m_menuManager.GetMenu() == MENU_LIST.ML_MAIN)
                {
                    m_formActivated = false;
                    SoundManager.Instance().PauseAllSounds();
                    m_messageBox = new GUI.MessageBox(
                        new Fenlenia.CPointBase(GetCorrectedPositionX(225), GetCorrectedPositionY(250)), 
                        new Fenlenia.CPointBase(GetCorrectedPositionX(310), GetCorrectedPositionY(60)), 
                        StringHelper.Get("EpingsInputPromptQuitMessage"),
                        MessageBoxQuitYes,
                        MessageBoxQuitNo);
                }
                else
                if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
                {
                    // In game, the first Escape only drops the selected HUD item. The exit prompt
                    // comes only when nothing is selected.
                    if (m_menuManager.GetCurrentMenu().HasHUDItemSelected())
                    {
                        m_menuManager.GetCurrentMenu().DeselectHudItem();
                    }
                    else
                    {
                        m_formActivated = false;
                        SoundManager.Instance().PauseAllSounds();
                        m_messageBox = new GUI.MessageBox(
                                new Fenlenia.CPointBase(GetCorrectedPositionX(225), GetCorrectedPositionY(250)),
                                new Fenlenia.CPointBase(GetCorrectedPositionX(310), GetCorrectedPositionY(100)),
                                StringHelper.Get("EpingsInputPromptExitGameMessage"),
                                MessageBoxQuitYes,
                                MessageBoxQuitNo);
                    }
                }
                else
                {
                    ClearLevel();
                    m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
                }
            }
            // Space selects the left button only when that button is bound to Y or Space.
            if (m_messageBox != null)
            {
                if (e.KeyChar == ' ')
                {
                    if (m_messageBox.GetLeftButtonKey() == Keys.Y || m_messageBox.GetLeftButtonKey() == Keys.Space)
                    {
                        m_messageBox.SelectLeft();
                    }
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {            
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key in game skips the current tip before the key itself is handled.
            if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
            {
                m_menuManager.GetCurrentMenu().TipTextSkipCurrent();
                if (e.KeyCode == Keys.Space)
                {
                    m_menuManager.GetCurrentMenu().ToggleHUDSidebar();
                }
                else
                if (e.KeyCode==Keys.Up || e.KeyCode==Keys.W)
                {
                    if (m_menuManager.GetCurrentMenu().HasHUDItemSelected())
                    {
                        m_menuManager.GetCurrentMenu().HUDItemIncRadius();
                    }
                }
                else
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.S)
                {
                    if (m_menuManager.GetCurrentMenu().HasHUDItemSelected())
                    {
                        m_menuManager.GetCurrentMenu().HUDItemDecRadius();
                    }
                }
            }
            else
            if (m_menuManager.GetMenu() == MENU_LIST.ML_HELP_1)
            {
                if (e.KeyCode == Keys.Right)
                {
                    // next screen
                    m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_2);
                }
            }
            else
            if (m_menuManager.GetMenu() == MENU_LIST.ML_HELP_2)
            {
                if (e.KeyCode == Keys.Left)
                {
                    // prev screen
                    m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_1);
                }
                else
                if (e.KeyCode == Keys.Right)
                {
                    // next screen
                    m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_3);
                }
            }
            else
            if (m_menuManager.GetMenu() == MENU_LIST.ML_HELP_3)
            {
                if (e.KeyCode == Keys.Left)
                {
                    // prev screen
                    m_menuManager.ChangeMenu(MENU_LIST.ML_HELP_2);
                }
            }
            // Message box keys are checked after the menu handling, on the same key release.
            if (m_messageBox != null)
            {
                if (e.KeyCode == m_messageBox.GetLeftButtonKey())
                {
                    m_messageBox.SelectLeft();
                }
                else
                if (e.KeyCode == m_messageBox.GetRightButtonKey())
                {
                    m_messageBox.SelectRight();
                }
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            curMousePos.x = e.X;
            curMousePos.y = e.Y;
            m_mouseLeftDown = e.Button == MouseButtons.Left;

            // A click on the splash or credits screen skips straight to the main menu and restarts
            // the 3 s auto-advance timer.
            if (m_menuManager.GetMenu() == MENU_LIST.ML_SPLASH || m_menuManager.GetMenu() == MENU_LIST.ML_CREDITS)
            {
                m_splashDeltaTime = 0.0f;
                m_menuManager.UpdateWithMouse(ResizeToClientWindow(curMousePos), m_mouseLeftDown);
                m_menuManager.ChangeMenu(MENU_LIST.ML_MAIN);
            }
            else
            if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME && e.Button == MouseButtons.Right)
            {
                m_menuManager.GetCurrentMenu().DeselectHudItem();
            }
            // While a message box is open it takes all mouse input, and the menu behind it gets
            // none.
            if (m_messageBox != null)
            {
                m_messageBox.UpdateWithMouse(ResizeToClientWindow(curMousePos), m_mouseLeftDown);
            }
            else
            if (m_menuManager.UpdateWithMouse(ResizeToClientWindow(curMousePos), m_mouseLeftDown))
            {
                // any changes to the menu involved a mouse state reset
                m_mouseLeftDown = false;
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            curMousePos.x = e.X;
            curMousePos.y = e.Y;
            // The release is forwarded only if a left press was recorded and not cleared by a
            // later move or a menu change.
            if (m_mouseLeftDown)
            {
                if (m_messageBox != null)
                {
                    m_messageBox.UpdateWithMouse(ResizeToClientWindow(curMousePos), (e.Button == MouseButtons.Left));
                }
                else
                {
                    m_menuManager.UpdateWithMouse(ResizeToClientWindow(curMousePos), (e.Button == MouseButtons.Left));
                }
            }

            m_mouseLeftDown = !(e.Button == MouseButtons.Left);
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // exit the haptically grabbed state
                lastMousePos = null;
            }
        }

        /// <summary>
        /// Hover updates always go out with the button state false. Any movement between press and
        /// release also clears m_mouseLeftDown, so OnMouseUp then forwards nothing.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            curMousePos.x = e.X;
            curMousePos.y = e.Y;

            m_mouseLeftDown = false;
            if (m_messageBox != null)
            {
                m_messageBox.UpdateWithMouse(ResizeToClientWindow(curMousePos), m_mouseLeftDown);
            }
            else
            {
                m_menuManager.UpdateWithMouse(ResizeToClientWindow(curMousePos), m_mouseLeftDown);
            }
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (m_menuManager.GetMenu() == MENU_LIST.ML_GAME)
            {
                // check the sidebar wheel selection of object
                if (e.Delta > 5)
                {
                    if (m_menuManager.GetCurrentMenu().HasHUDItemSelected())
                    {
                        m_menuManager.GetCurrentMenu().HUDItemIncRadius();
                    }
                }
                else
                if (e.Delta < -5)
                {
                    if (m_menuManager.GetCurrentMenu().HasHUDItemSelected())
                    {
                        m_menuManager.GetCurrentMenu().HUDItemDecRadius();
                    }
                }
            }
        }

    }
}
