/// <summary>
/// MUSIC_STATE状態
/// </summary>
public enum MUSIC_STATE
{
    /// <summary>
    /// Basic is 0, so an unset state field reads as Basic.
    /// </summary>
    Basic = 0,
    Scolded
}
