/*
 * Runs a playback test scene. Start sets up an outside-view screen and hooks the subtitle and
 * first-frame callbacks onto BraneTroManager, then starts playback after a short delay. OnGUI
 * draws two rows of buttons for play, pause, stop, seeking, switching decoder, rotating and
 * toggling 3D, plus a progress slider and the subtitle text. The static sPath, written by ShowList
 * before this scene loads, replaces the default file when it is not empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AlvoMex;

public class BraneTroDemo : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across the scene load that ShowList.OnClick triggers; empty
    /// means the default file is played.
    /// </summary>
    public static string sPath = string.Empty;
    public MeshFilter leftmesh;
    public MeshFilter rightmesh;

    /// <summary>
    /// Horizontal offsets added to the top and bottom button rows.
    /// </summary>
    public int topOffset;
    public int bottomOffset;

    private string _MoviePath = string.Empty;
    private BraneTroType _PlayerType;
    private string _SubTitleText;
    /// <summary>
    /// Fraction of the duration from 0 to 1, written both by UpdateProgress and by dragging the
    /// slider.
    /// </summary>
    private float scrollPosition = 0;
    private bool _Is3D;

    # region Mono Events

    // Use this for initialization
    void Start()
    {
        _MoviePath="ed_1024_512kb.mp4";
        _PlayerType = BraneTroType.GPU_PLAYER;

        // Copies the native libraries on the first Android run, before any playback starts.
        BFLibChecker.Init_SDK_ENV();

        if (sPath.Length > 0)
        {
            _MoviePath = sPath;
        }

        //Note:创建屏幕：可选择创建BFScreenInSide、BFScreenOutSide、BFScreenOutSideCD。
        BFScreenManager.Instance.CreateScreen(typeof(BFScreenOutSide));
        // Must follow CreateScreen, since CurrentScreen is null until a screen exists.
        BFScreenManager.CurrentScreen.SetScreenMesh(leftmesh, rightmesh);
        BFScreenManager.CurrentScreen.SetPlayMode(_Is3D);

        //Note:设置播放回调。
        BraneTroManager.Instance.OnVideoFirstFrameReadyCallBack = OnFirstVideoFrame;
        // Set before Play, because Play copies these callbacks onto the player controller at call
        // time; changing them afterwards does not reach a controller that is already running.
        BraneTroManager.Instance.OnSubtitleCallBack = OnSubtitleCallBack;
        BraneTroManager.Instance.OnUpdateSubtitleTextCallBack = OnUpdateSubtitleTextCallBack;

        // The coroutine is started by its name string, so the method must keep the name DelayPlay.
        this.StartCoroutine("DelayPlay");
    }

    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(0.1f);
        _PlayerType = BraneTroType.GPU_PLAYER;
        BraneTroManager.Instance.Play(_PlayerType, _MoviePath, 0, false);
    }

    void OnSubtitleCallBack()
    {
        BraneTroCommon.Log("OnSubtitleCallBack");
        //开启字幕。
        BraneTroManager.Instance.InitSubTitle();
        //设置选择的字幕。
        List<SubTitleUtils.SubTitleData> list = SubTitleUtils.Instance.GetSubTitleList();
        // Entry 0 is the no-subtitle option, so a count above 1 means a real track exists, and
        // index 1 picks the first one.
        if (list.Count > 1)
        {
           BraneTroManager.Instance.SetSubTitleIndex(1);            
        }
    }

    void OnUpdateSubtitleTextCallBack(string text)
    {
        _SubTitleText = text;
    }

    void OnFirstVideoFrame()
    {
        Debug.Log("localScale " + rightmesh.transform.localScale);
    }

    // Update is called once per frame
    void Update()
    {

    }

    # endregion

    #region EventMethod

    //更新进度条
    void UpdateProgress()
    {
        // Position over duration, e.g. 30000 / 120000 gives 0.25.
        scrollPosition = (float)BraneTroManager.Instance.GetSeekPosition() / (float)BraneTroManager.Instance.GetDuration();
    }
    #endregion

    #region UnityUI

    void OnGUI()
    {
        // Both button rows start at the horizontal centre of the screen.
        float x = Screen.width * 0.5f;

        int buttonW = 200;
        int buttonH = 80;

        int iIndex = 0;

        int paddingX = 40;

        // Each button moves right by its width plus padding; with topOffset 0, button 2 sits at x
        // + 400 + 80 = x + 480.
        if (GUI.Button(new Rect(x + topOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 300, buttonW, buttonH), "播放"))
        {
            // Cancelling first keeps repeated presses from stacking several repeating
            // UpdateProgress calls.
            CancelInvoke("UpdateProgress");
            InvokeRepeating("UpdateProgress", 0f, 0.5f);
            BraneTroManager.Instance.Resume();
        }
        iIndex++;

        if (GUI.Button(new Rect(x + topOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 300, buttonW, buttonH), "暂停"))
        {
            CancelInvoke("UpdateProgress");
            BraneTroManager.Instance.Pause();
        }
        iIndex++;

        if (GUI.Button(new Rect(x + topOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 300, buttonW, buttonH), "停止"))
        {
            CancelInvoke("UpdateProgress");
            // Stop destroys the controller; UnLoad then blanks both screens and ends any P2P
            // session.
            BraneTroManager.Instance.Stop();
            BraneTroManager.Instance.UnLoad();
        }
        iIndex++;

        if (GUI.Button(new Rect(x + topOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 300, buttonW, buttonH), "快进"))
        {
            // Moves by seconds without isUpdateNow, so several presses add up and are applied
            // together after the 2 second delay in BraneTroManager.Update.
            BraneTroManager.Instance.Seek(5);
        }
        iIndex++;

        if (GUI.Button(new Rect(x + topOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 300, buttonW, buttonH), "快退"))
        {
            // Goes back 5 seconds, and presses add up the same way as for fast-forward.
            BraneTroManager.Instance.Seek(-5);
        }

        // The index is reset so the second row, 200 pixels above the bottom edge, starts from the
        // left again.
        iIndex = 0;
        if (GUI.Button(new Rect(x + bottomOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 200, buttonW, buttonH), "硬解"))
        {
            // The position is read before Play, because Play stops and destroys the current
            // controller; the new decoder then resumes at the same millisecond position.
            int seek = BraneTroManager.Instance.GetSeekPosition();
            _PlayerType = BraneTroType.GPU_PLAYER;
            BraneTroManager.Instance.Play(_PlayerType, _MoviePath, seek, false);
            CancelInvoke("UpdateProgress");
            InvokeRepeating("UpdateProgress", 0f, 0.5f);
        }
        iIndex++;

        if (GUI.Button(new Rect(x + bottomOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 200, buttonW, buttonH), "硬解+"))
        {
            int seek = BraneTroManager.Instance.GetSeekPosition();
            _PlayerType = BraneTroType.GPU_PLUS_PLAYER;
            BraneTroManager.Instance.Play(_PlayerType, _MoviePath, seek, false);
            CancelInvoke("UpdateProgress");
            InvokeRepeating("UpdateProgress", 0f, 0.5f);
        }
        iIndex++;

        if (GUI.Button(new Rect(x + bottomOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 200, buttonW, buttonH), "软解"))
        {
            int seek = BraneTroManager.Instance.GetSeekPosition();
            _PlayerType = BraneTroType.CPU_PLAYER;
            BraneTroManager.Instance.Play(_PlayerType, _MoviePath, seek, false);
            CancelInvoke("UpdateProgress");
            InvokeRepeating("UpdateProgress", 0f, 0.5f);
        }
        iIndex++;

        if (GUI.Button(new Rect(x + bottomOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 200, buttonW, buttonH), "旋转屏幕"))
        {
            BFScreenManager.CurrentScreen.Flip();
        }
        iIndex++;

        if (GUI.Button(new Rect(x + bottomOffset + buttonW * iIndex + paddingX * iIndex, Screen.height - 200, buttonW, buttonH), "3D/2D"))
        {
            _Is3D = !_Is3D;
            // _Is3D starts false, so the first press switches the screen into 3D mode.
            BFScreenManager.CurrentScreen.SetPlayMode(_Is3D);
        }

        //Note:在需要拖动进度条处理逻辑处以下代码
        scrollPosition = GUI.HorizontalSlider(new Rect(10, Screen.height - 60, Screen.width - 20, 100), scrollPosition, 0, 1);
        // Turns the slider fraction back into milliseconds, e.g. 0.5 of 120000 gives "00:01:00 /
        // 00:02:00".
        GUI.Label(new Rect(x - 200, Screen.height - 30, 500, 30), FormatIntToTimeStr((int)(scrollPosition * BraneTroManager.Instance.GetDuration())) + " / " + FormatIntToTimeStr(BraneTroManager.Instance.GetDuration()));

        // Shows the latest text passed to OnUpdateSubtitleTextCallBack.
        GUI.Label(new Rect(10, 10, Screen.width - 20, 60), _SubTitleText);
    }
    #endregion

    #region Utility

    /// <summary>
    /// Formats milliseconds as hh:mm:ss with at least two digits per part.
    /// </summary>
    public string FormatIntToTimeStr(int nSeek)
    {
        int hour = 0;
        int min = 0;
        // Worked example: 3725000 ms gives 3725 s, then 62 min and 5 s, then 1 h and 2 min, so the
        // result is "01:02:05".
        int second = nSeek / 1000;   //秒

        if (second >= 60)
        {
            min = second / 60;   //分钟
            second = second % 60;   //取余秒
        }
        if (min >= 60)
        {
            hour = min / 60;     //小时
            min = min % 60;     //取余分钟
        }
        string cHour = (hour < 10) ? ("0" + hour) : hour.ToString();
        string cMin = (min < 10) ? ("0" + min) : min.ToString();
        string cSecond = (second < 10) ? ("0" + second) : second.ToString();

        return cHour + ":" + cMin + ":" + cSecond;
    }
    #endregion

}
