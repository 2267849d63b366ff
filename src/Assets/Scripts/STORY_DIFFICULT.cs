/// <summary>
/// STORY_DIFFICULTストーリー難易度
/// </summary>
public enum STORY_DIFFICULT
{
    /// <summary>
    /// Easiest first; tests expect life 5, 3, 2, 1 in this order.
    /// </summary>
    Easy = 0,
    Normal,
    Hard,
    Hell
}
