/*
 * Lazily creates a hidden GameObject with this component and returns that single instance. Unlike
 * the I2 version, it is not kept across scene loads.
 */
using UnityEngine;

namespace I2.Loc
{
    public class CoroutineManager:MonoBehaviour
    {
        static CoroutineManager mInstance;
        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance==null)
                {
                    var go = new GameObject("GoogleTranslation");
                    go.hideFlags |= HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                }
                return mInstance;        
            }
        }
    }
}
