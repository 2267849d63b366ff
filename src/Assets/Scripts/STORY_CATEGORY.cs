/// <summary>
/// STORY_CATEGORYストーリーメンバー
/// </summary>
public enum STORY_CATEGORY
{
    /// <summary>
    /// Category names must match the Music file text, since Enum.Parse reads them.
    /// </summary>
    INE = 0,
    JINGBURGER,
    LILPA,
    JURURU,
    GOSEGU,
    VIICHAN,
    ISEDOL,
    WAKGOOD
}
