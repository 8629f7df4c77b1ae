using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Posts reports to the host's logger URL as a signed form.
/// </summary>
public static class Reporter
{
    /// <summary>
    /// keyValues holds key, value, key, value... The form gets those pairs, "logtype" = type and the
    /// host's platform, version, device and uuid, then "sign": the lowercase hex HMAC-SHA1, under
    /// the host's key, of all other fields sorted by key and joined as k=v&amp;k=v, values unescaped.
    /// </summary>
    public static void Report(string type, string[] keyValues)
    {
        IConfigService config = Services.ConfigService;
        var fields = new SortedDictionary<string, string>(StringComparer.Ordinal);
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
        {
            fields[keyValues[i]] = keyValues[i + 1];
        }
        fields["logtype"] = type;
        fields["platform"] = config.GetPlatform();
        fields["version"] = config.GetVersion();
        fields["device"] = config.GetDevice();
        fields["uuid"] = config.GetUUid();

        WWWForm form = new WWWForm();
        var signed = new List<string>();
        foreach (var field in fields)
        {
            form.AddField(field.Key, field.Value);
            signed.Add(field.Key + "=" + field.Value);
        }
        form.AddField("sign", Sign(string.Join("&", signed), config.GetHmasha1Key()));

        // Sent in the background; nothing waits for the answer.
        new WWW(config.GetReportUrl(), form);
    }

    private static string Sign(string text, string key)
    {
        using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
        {
            byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
