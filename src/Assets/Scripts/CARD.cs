/// <summary>
/// CARDカード
/// </summary>
public enum CARD
{
    /// <summary>
    /// None is 0, so an unset CARD field names no card.
    /// </summary>
    None = 0,
    Tree,
    Snail
}
