/// <summary>
/// Four language choices: English at value zero through Japanese at three.
/// </summary>
public enum Languages
{
    English,
    SimpleChinese,
    TranditionalChinse,
    Japanese,
}
