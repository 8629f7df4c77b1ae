/*
 * Plays sound clips through a singleton that survives scene loads. Each clip is loaded
 * asynchronously from Resources on first use and then cached by AudioType. Play only starts a
 * coroutine, so an uncached clip plays one or more frames after the call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    private readonly Dictionary<AudioType, AudioClip> _audioClips = new Dictionary<AudioType, AudioClip>();

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    public void Play(AudioType audioType)
    {
        StartCoroutine(DelayPlay(audioType));
    }

    private IEnumerator DelayPlay(AudioType audioType)
    {
        if (!_audioClips.ContainsKey(audioType))
        {
            // The path is built from the enum value's name, so a value named Click loads
            // "Audio/Click".
            ResourceRequest request = Resources.LoadAsync(string.Format("Audio/{0}", audioType));
            yield return request;
            AudioClip clip = request.asset as AudioClip;

            // Checked again because another coroutine for the same type may have finished loading
            // while this one waited, and Add would throw on a duplicate key.
            if (!_audioClips.ContainsKey(audioType))
            {
                _audioClips.Add(audioType, clip);
            }
        }

        // Plays a one-shot clip at the world origin.
        AudioSource.PlayClipAtPoint(_audioClips[audioType], Vector3.zero);
    }
}
