/*
 * Keeps one Menu per MENU_LIST value in a list indexed by the enum's integer value, tracks which
 * slot is current, and forwards drawing, timed updates and mouse input to that slot. NewMenu
 * builds menus wired to the shared physics system, AddMenu stores a menu in the slot of its own
 * type, and ChangeMenu moves the current slot and re-initialises the menu found there.
 */
namespace Epings.GUI {
    using Fenlenia;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class MenuManager {
        private List<Menu> m_menus;
        private MENU_LIST m_currentMenu;
        private CVerletSystemBase m_physicsSystem;

        public MenuManager(CVerletSystemBase physicsSystem) {
            this.m_physicsSystem = physicsSystem;
            // One slot per menu up to ML_MAX is pre-filled so that AddMenu and ChangeMenu can index
            // by enum value without growing the list.
            this.m_menus = new List<Menu>((int) MENU_LIST.ML_MAX);
            for (int i = 0; i < (int) MENU_LIST.ML_MAX; i++) {
                // These placeholders are built directly, so unlike menus from NewMenu they get no
                // physics system.
                this.m_menus.Add(new Menu((MENU_LIST) i));
            }
            this.m_currentMenu = MENU_LIST.ML_SPLASH;
        }

        /// <summary>
        /// Each NewMenu overload builds a menu and attaches the manager's physics system but does
        /// not store it; hand the result to AddMenu so ChangeMenu can reach it.
        /// </summary>
        public Menu NewMenu(MENU_LIST menuType) {
            Menu menu = new Menu(menuType);
            if (menu != null) {
                menu.SetPhysicsSystem(this.m_physicsSystem);
            }
            return menu;
        }

        public Menu NewMenu(MENU_LIST menuType, Menu.MenuInitCallback menuInitCallback) {
            Menu menu = new Menu(menuType, menuInitCallback);
            if (menu != null) {
                menu.SetPhysicsSystem(this.m_physicsSystem);
            }
            return menu;
        }

        public Menu NewMenu(MENU_LIST menuType, Menu.MenuInitValueCallback menuInitValueCallback) {
            Menu menu = new Menu(menuType, menuInitValueCallback);
            if (menu != null) {
                menu.SetPhysicsSystem(this.m_physicsSystem);
            }
            return menu;
        }

        /// <summary>
        /// After this the list is empty, so GetCurrentMenu, GetMenu, Draw, Update and
        /// UpdateWithMouse throw on their index; ChangeMenu alone stays harmless because of its
        /// bounds check.
        /// </summary>
        public void Dispose() {
            for (int i = 0; i < this.m_menus.Count; i++) {
                this.m_menus[i].Dispose();
            }
            this.m_menus.Clear();
            this.m_currentMenu = MENU_LIST.ML_NONE;
        }

        /// <summary>
        /// A second menu of the same type overwrites the first without disposing it.
        /// </summary>
        public void AddMenu(Menu m) {
            this.m_menus[(int) m.GetMenuType()] = m;
        }

        /// <summary>
        /// An enum value past the end of the list leaves the current menu unchanged; Init runs on
        /// every accepted call, even when the menu is already current.
        /// </summary>
        public void ChangeMenu(MENU_LIST menu) {
            if (this.m_menus.Count > ((int) menu)) {
                this.m_currentMenu = menu;
                if (this.m_menus[(int) this.m_currentMenu] != null) {
                    this.m_menus[(int) this.m_currentMenu].Init();
                }
            }
        }

        public void ChangeMenu(MENU_LIST menu, int value) {
            if (this.m_menus.Count > ((int) menu)) {
                this.m_currentMenu = menu;
                if (this.m_menus[(int) this.m_currentMenu] != null) {
                    this.m_menus[(int) this.m_currentMenu].Init(value);
                }
            }
        }

        public Menu GetCurrentMenu() {
            return this.m_menus[(int) this.m_currentMenu];
        }

        public Menu GetMenu(MENU_LIST menu) {
            return this.m_menus[(int) menu];
        }

        public MENU_LIST GetMenu() {
            return this.m_currentMenu;
        }

        public void Draw(Graphics g) {
            if (this.m_menus[(int) this.m_currentMenu] != null) {
                this.m_menus[(int) this.m_currentMenu].Draw(g);
            }
        }

        public void Update(float deltaTime) {
            if (this.m_menus[(int) this.m_currentMenu] != null) {
                this.m_menus[(int) this.m_currentMenu].Update(deltaTime);
            }
        }

        /// <summary>
        /// False when the current slot is null, otherwise whatever the menu's own mouse handling
        /// returns.
        /// </summary>
        public bool UpdateWithMouse(CPointBase mousePos, bool mousePressed) {
            return ((this.m_menus[(int) this.m_currentMenu] != null) && this.m_menus[(int) this.m_currentMenu].UpdateWithMouse(mousePos, mousePressed));
        }
    }
}
