namespace Epings.GUI
{
    /// <summary>
	/// The set of button states for any gui button. Applies to both PNG buttons and GDI buttons.
	/// </summary>
	public enum BUTTON_STATE
    {
        BS_NORMAL = 0,				///<The button is untouched.
		BS_MOUSEOVER,				///<The button has the mouse hovering over it.
		BS_MOUSEDOWN,				///<The mouse is down on this button.
    }
}
