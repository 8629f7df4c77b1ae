using System;
using System.Text;

public static class CodingHelper
{
    /// <summary>
    /// Base64 of the UTF-8 bytes; e.g. "a/b.mp4" gives "YS9iLm1wNA==".
    /// </summary>
    public static string EncodeBase64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
