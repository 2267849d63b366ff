/// <summary>
/// RANK評価
/// </summary>
public enum RANK
{
    /// <summary>
    /// Ranks rise in value from F to SSS; None, at 0, means unranked.
    /// </summary>
    None = 0,
    F,
    D,
    C,
    B,
    A,
    S,
    SS,
    SSS
}
