/*
 * Builds a column-wrapped grid of buttons from a '#'-separated list of video paths. Each button is
 * labelled with the part after the last '/' and named with the full path. A click stores that name
 * in BraneTroDemo.sPath and loads the Demo scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShowList : MonoBehaviour
{

    public GameObject ButtonPrefab;
    // Use this for initialization

    void Start()
    {
        //Note:外部读取路径方法示例
        string fileNameInfoStr = "dfsa/1.mp4#dfsa/2.mp4#3.mp4";
        Debug.Log("VideoPlayerPluginGetVideoPaths() " + fileNameInfoStr);
        string[] fileNameList = fileNameInfoStr.Split('#');

        // Buttons per column, from a 35 pixel row height; a 1080-pixel screen gives 30.
        int line = Screen.height / 35;

        //Note:自动调整列表生成。

        float originY = Screen.height * 0.5f - 20;
        float originX = Screen.width * -0.5f + 90;
        int iCOl = 0;
        int iRow = 0;
        for (int i = 0; i < fileNameList.Length; i++)
        {
            Button btn = Instantiate(ButtonPrefab).GetComponent<Button>();

            Text text = btn.transform.Find("Text").GetComponent<Text>();
            int indexOf = fileNameList[i].LastIndexOf("/");
            // "dfsa/1.mp4" shows as "1.mp4", while "3.mp4" has no '/' and keeps its full text.
            if (indexOf > 0)
            {
                text.text = fileNameList[i].Substring(indexOf + 1);
            }
            else
            {
                text.text = fileNameList[i];
            }

            // The GameObject name holds the full path that OnClick reads.
            btn.transform.name = fileNameList[i];

            btn.transform.parent = this.transform;
            btn.transform.localPosition = new Vector3(originX + iCOl * 165, originY - iRow * 35, 0);
            // btn is declared inside the loop, so each lambda captures its own button.
            btn.onClick.AddListener(() => OnClick(btn.gameObject));
            iRow++;
            if (i != 0 && (i + 1) % line == 0)
            {
                iCOl++;
                iRow = 0;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 点击列表触发
    /// </summary>
    /// <param name="sender"></param>
    public void OnClick(GameObject sender)
    {
        // Static field, so the path survives LoadScene and is read by BraneTroDemo.Start.
        BraneTroDemo.sPath = sender.name;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Demo");
        Debug.Log(sender.name + " is Clicked ");
    }

}
