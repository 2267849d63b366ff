/// <summary>
/// STORY_STATE状態
/// </summary>
public enum STORY_STATE
{
    /// <summary>
    /// Minus one keeps None out of the values counted from zero.
    /// </summary>
    None = -1,
    Invite = 0,
    /// <summary>
    /// Unnumbered members count up from Invite, so Main1 is 1 and Clear is 10.
    /// </summary>
    Main1,
    Main2,
    Main3,
    Win1,
    Win2,
    Win3,
    Defeat1,
    Defeat2,
    Defeat3,
    Clear
}
