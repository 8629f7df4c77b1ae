using UnityEngine;
using System;
namespace AlvoMex{
	public class AndroidUtility {

		public static AndroidJavaObject  Current(){
			#if UNITY_ANDROID
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				return jc.GetStatic<AndroidJavaObject> ("currentActivity"); 
			}
			#endif
			return null;
		}

		public static void RunOnUIThread(AndroidJavaRunnable r){
			AndroidJavaObject jo = AndroidUtility.Current ();
			jo.Call ("runOnUiThread", new System.Object[]{ r });
		}

		public static string  getPackageName () {
			return AndroidUtility.Current ().Call<string> ("getPackageName");
		}

	}
}
