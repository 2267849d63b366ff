/// <summary>
/// MODE譜面難易度
/// </summary>
public enum MODE
{
    None = 0,
    /// <summary>
    /// Messi must stay 1: MusicBundle maps CSV column i to MODE i-1.
    /// </summary>
    Messi,
    Angel,
    Wakgood,
    Minsu
}
