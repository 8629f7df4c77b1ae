// Stand-in for the host app's launch intent class (Java): com.mj.govrpro.unity.UnityIntentData
using UnityEngine;

namespace com.mj.govrpro.unity
{
    public class UnityIntentData
    {
        private static UnityIntentData _instance;
        private static string _json;

        // Host side: whether the app went back to the host (the run is over), whether it is in front,
        // and the user's consent to play over mobile data.
        public static bool WentBack { get; private set; }
        public static bool Resumed { get; private set; }
        public static bool MobileDataAllowed { get; set; }

        // Host side: the play request the host launches the app with.
        public static void SetLaunchJson(string json)
        {
            _json = json;
        }

        public static void Reset()
        {
            _json = null;
            WentBack = false;
            Resumed = false;
            MobileDataAllowed = false;
        }

        public static UnityIntentData getInstance(object activity)
        {
            return _instance ?? (_instance = new UnityIntentData());
        }

        public string getIntentJson()
        {
            return _json;
        }

        public void cleanJson()
        {
            _json = null;
        }

        public void goBack()
        {
            WentBack = true;
            Debug.Log("host: back to the host app");
        }

        public void resumeData()
        {
            Resumed = true;
        }

        public void stopData()
        {
            Resumed = false;
        }

        public bool getIsCan34G()
        {
            return MobileDataAllowed;
        }

        public void setIsCan34G()
        {
            MobileDataAllowed = true;
        }
    }
}
