/*
 * Runs coroutines on a hidden GameObject created on the first Start call and reused after that.
 * The object survives scene loads only when it is created in play mode.
 */
using System.Collections;
using UnityEngine;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static Coroutine Start(IEnumerator coroutine)
        {
            if (mInstance == null)
            {
                var go = new GameObject("_Coroutiner");
                go.hideFlags |= HideFlags.HideAndDontSave;
                mInstance = go.AddComponent<CoroutineManager>();
                if (Application.isPlaying)
                    DontDestroyOnLoad(go);
            }

            return mInstance.StartCoroutine(coroutine);
        }
    }
}
