public class Music
{
    /// <summary>
    /// Tests expect User.NoteSyncHeight to be the offset in seconds times this.
    /// </summary>
    public const float FIXED_BEAT_HEIGHT = 10f;     // 한 박자의 높이
}
