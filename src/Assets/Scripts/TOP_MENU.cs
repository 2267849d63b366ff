/// <summary>
/// トップメニュー
/// </summary>
public enum TOP_MENU
{
    /// <summary>
    /// File is 0 and Edit is 1; reordering changes their values.
    /// </summary>
    File,
    Edit,
}
