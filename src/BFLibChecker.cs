using UnityEngine;
using System.IO;
using AlvoMex;

public class BFLibChecker
{
    private static string FIRST_RUN = "isFirstRun" + 1000;
    //默认提取动态库列表

    private static readonly string[] solist = new string[]
     {
        "libbfcore.so",
        "libstxsub.so",
        "libp2p.so",
        "libdownloader.so",
        "libcrypto.so",
        "libffwraper.so",
        "libstxexp.so",
        "libbhdserver.so",
        "libffomx.so",
        "libmediainfo.so",
        "libssl.so"
     };

    public static bool isFirstRun()
    {
        return PlayerPrefs.GetInt(FIRST_RUN, 1) == 1;
    }

    public static void saveFirstRun()
    {
        PlayerPrefs.SetInt(FIRST_RUN, 0);
    }

    public static void Init_SDK_ENV()
    {
        Debug.LogWarning("Init_SDK_ENV");
#if UNITY_ANDROID            
        if (isFirstRun())
        {
            string sourcePath = "/data/data/" + AlvoMex.AndroidUtility.getPackageName() + "/lib/";

            Directory.CreateDirectory("/data/data/" + AlvoMex.AndroidUtility.getPackageName() + "/libs/");

            Debug.LogWarning("Init_SDK_ENV " + sourcePath);

            //复制动态库,这里只复制so。
            string[] files = Directory.GetFiles(sourcePath);

            foreach (string t in files)
            {
                Debug.LogWarning(t);
                FileInfo fileinfo = new FileInfo(t);

                //拷贝指定文件
                foreach (string tmp in solist)
                {
                    if (fileinfo.Name == tmp)
                    {
                        fileinfo.CopyTo("/data/data/" + AlvoMex.AndroidUtility.getPackageName() + "/libs/" + tmp, true);
                    }
                }

            }
            saveFirstRun();
        }
#endif
    }
}
