public static class StringHelper
{
    /// <summary>
    /// Text longer than max is cut to max characters and "..." added; e.g. max 3 turns "abcd" into
    /// "abc...".
    /// </summary>
    public static string Truncate(string text, int max)
    {
        if (text.Length <= max)
        {
            return text;
        }
        return text.Substring(0, max) + "...";
    }
}
