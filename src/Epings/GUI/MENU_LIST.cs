namespace Epings.GUI
{
    /// <summary>
	/// The set of different menus that may be displayed<br />
    /// by the GUI system in Pings.
	/// </summary>
    public enum MENU_LIST
    {
        ML_NONE = 0,
        ML_SPLASH,
        ML_MAIN,
        ML_LEVEL_TYPE,
        ML_LEVEL_CAMPAIGN_CHOICE,
        ML_LEVEL_CHOICE,
        ML_LEVEL_PASS,
        ML_GAME,
        ML_HELP_1,
        ML_HELP_2,
        ML_HELP_3,
        ML_HELP_4,
        ML_CREDITS,
        ML_SHUTDOWN,
        ML_SCORES,
        ML_SCORES_ONLINE,
        ML_OPTIONS,
        ML_MAX,
    }
}
