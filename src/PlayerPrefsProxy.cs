using UnityEngine;

/// <summary>
/// Writes PlayerPrefs to disk at most once per SaveInterval instead of after every change.
/// </summary>
public static class PlayerPrefsProxy
{
    private const float SaveInterval = 10f;
    private static float _lastSaveTime;

    /// <summary>
    /// Called every frame by App.
    /// </summary>
    public static void CheckAndSave()
    {
        if (Time.realtimeSinceStartup - _lastSaveTime < SaveInterval)
        {
            return;
        }
        _lastSaveTime = Time.realtimeSinceStartup;
        PlayerPrefs.Save();
    }
}
