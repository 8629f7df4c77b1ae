/*
 * Keeps one shared list of subtitle choices for the current video and selects among them on a Java
 * player object. parseSubtitle rebuilds the list with a "no subtitle" placeholder at index 0
 * followed by the tracks embedded in the stream, read from a JSON info value. addSubtitlePlug then
 * appends .srt files found next to a local video and records where those side files start. The set
 * methods map a list index back to either an embedded track number or a file path, and
 * getSubTitleText reads the current line once a choice has been made. parseSubtitle has to run
 * first, because it clears the list and resets that boundary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

namespace AlvoMex {

    public class SubTitleUtils
    {

        /// <summary>
        /// name is what is shown for a choice. path is the file opened for a side subtitle; for an
        /// embedded track it holds the track's names value.
        /// </summary>
        public class SubTitleData
        {
            public string name;
            public string path;
        }

        const string EXTENSION_SRT = "srt";

        static SubTitleUtils _Instance;

        public static SubTitleUtils Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SubTitleUtils();
                }
                return _Instance;
            }
        }

        private List<SubTitleData> subTitleList = new List<SubTitleData>();
        /// <summary>
        /// Index of the first side file in subTitleList, or -1 until addSubtitlePlug records it.
        /// Indexes above 0 and below it are embedded tracks.
        /// </summary>
        private int subtitlePlugIndex = -1;
        /// <summary>
        /// Set when any real choice is made and cleared only by parseSubtitle. Choosing 0 later
        /// leaves it set, so getSubTitleText then depends on the player's own hasSubTitle check.
        /// </summary>
        private bool hasSubTitle;

        public List<SubTitleData> GetSubTitleList()
        {
            return subTitleList;
        }

        public void parseSubtitle(object extra)
        {
            // The list is reset before any check, so null, empty or "NULL" input leaves only the
            // placeholder.
            this.addSubTitleNo();
            if (extra == null)
            {
                return;
            }
            string param = extra.ToString();
            if (param.Length <= 0 || param == "NULL")
            {
                return;
            }
            try
            {
                // Expects an object whose Subtitle member is an array of tracks, each with names
                // and language strings. Any exception during parsing or lookup is logged and
                // swallowed, and the tracks added so far are kept.
                JsonData json = JsonMapper.ToObject(param);
                if (json.Count == 0)
                {
                    return;
                }
                JsonData tracks = json["Subtitle"];
                BraneTroCommon.Log(param);
                if (tracks.IsArray)
                {
                    for (int i = 0; i < tracks.Count; i++)
                    {
                        JsonData track = tracks[i];
                        string name;
                        string names = track["names"].ToString();
                        string language = track["language"].ToString();
                        // The display name falls back from names to language to the track's
                        // position. For example, the third track with both fields empty is shown
                        // as "2".
                        if (names.Length > 0)
                        {
                            name = names;
                        }
                        else if (language.Length > 0)
                        {
                            name = language;
                        }
                        else
                        {
                            name = i.ToString();
                        }
                        SubTitleData data = new SubTitleData
                        {
                            name = name,
                            path = names
                        };
                        this.subTitleList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraneTroCommon.Log(ex.ToString());
            }
        }

        public void addSubtitlePlug(string moviePath)
        {
            // Records where side files begin, but only the first time after a reset; streams have
            // none, so their listed tracks all stay embedded. If the list is still empty the value
            // stays -1, and every index is then treated as a side file.
            if (this.subtitlePlugIndex == -1 && this.subTitleList.Count > 0)
            {
                this.subtitlePlugIndex = this.subTitleList.Count;
            }
            // Paths with these remote prefixes have no folder to scan, so nothing is added for
            // them.
            if (moviePath.Length <= 0 || moviePath.StartsWith("http://") || moviePath.StartsWith("qstp://") || moviePath.StartsWith("rstp://"))
            {
                return;
            }
            BraneTroCommon.Log("moviePath " + moviePath);
            FileInfo fileInfo = new FileInfo(moviePath);
            string directoryName = fileInfo.DirectoryName;
            string name = fileInfo.Name;
            BraneTroCommon.Log(" rootName " + directoryName + "  fileName " + name);
            // Strips only the last extension, so Film.en.mkv becomes Film.en. A name whose only
            // dot is at the start, such as .mkv, is kept whole.
            int extensionIndex = name.LastIndexOf(".");
            if (extensionIndex > 0)
            {
                name = name.Remove(extensionIndex);
            }
            BraneTroCommon.Log("SubTitleUtils--- fileName:" + name + "---extensionName:" + directoryName);
            if (!fileInfo.Exists)
            {
                BraneTroCommon.Log("目录或文件不存在");
                return;
            }
            string[] files = Directory.GetFiles(directoryName);
            foreach (string file in files)
            {
                // GetFiles returns full paths, so the name test runs on the whole path. The suffix
                // test is case-sensitive, so a file ending in .SRT is skipped. For example, with
                // /v/Film.mkv, the file /v/Film.chs.srt is added with its full path as both name
                // and path.
                if (file.EndsWith(EXTENSION_SRT) && file.Contains(name))
                {
                    SubTitleData data = new SubTitleData
                    {
                        name = file,
                        path = file
                    };
                    this.subTitleList.Add(data);
                }
            }
            BraneTroCommon.Log("subTitleList " + this.subTitleList.Count);
        }

        public void StopSubTitle(AndroidJavaObject PlayerCoreh)
        {
            PlayerCoreh.Call<int>("DisableSub", new object[] { 1, 0 });
        }

        public void setHardSubTitleIndex(AndroidJavaObject PlayerCoreh, int subTitleIndex)
        {
            if (PlayerCoreh == null)
            {
                return;
            }
            PlayerCoreh.Call<int>("DisableSub", new object[] { 1, 0 });
            BraneTroCommon.Log("setSubTitleIndex " + subTitleIndex + " subTitleList.Count " + this.subTitleList.Count);
            // Each call first turns subtitles off. Index 0 (the placeholder) or an out-of-range
            // index stops there and leaves them off.
            if (subTitleIndex <= 0 || subTitleIndex >= this.subTitleList.Count)
            {
                return;
            }
            this.hasSubTitle = true;
            SubTitleData subTitleData = this.subTitleList[subTitleIndex];
            // An embedded track is left off here. Only side files, at or past the boundary, are
            // opened through OpenPlugSub with their stored path.
            if (subTitleIndex < this.subtitlePlugIndex)
            {
                subTitleIndex--;
                BraneTroCommon.Log("plugin");
                return;
            }
            BraneTroCommon.Log("outside");
            BraneTroCommon.Log("setSubTitleFilePath  subTitle " + subTitleData.path);
            PlayerCoreh.Call<int>("OpenPlugSub", new object[] { subTitleData.path });
        }

        public void setSubTitleIndex(AndroidJavaObject stormPlayer, int subTitleIndex)
        {
            if (stormPlayer == null)
            {
                return;
            }
            stormPlayer.Call("disableSub", new object[0]);
            stormPlayer.Call("setSubTitle", new object[] { false });
            BraneTroCommon.Log("setSubTitleIndex " + subTitleIndex + " subTitleList.Count " + this.subTitleList.Count);
            // Same range rule as setHardSubTitleIndex: the player's subtitle is disabled and
            // switched off first, so 0 means none.
            if (subTitleIndex <= 0 || subTitleIndex >= this.subTitleList.Count)
            {
                return;
            }
            this.hasSubTitle = true;
            SubTitleData subTitleData = this.subTitleList[subTitleIndex];
            // Embedded tracks are numbered without the placeholder. With the list [none, A, B,
            // x.srt] and a boundary of 3, index 2 selects player track 1 as type 0.
            if (subTitleIndex < this.subtitlePlugIndex)
            {
                subTitleIndex--;
                stormPlayer.Call<bool>("setSubTitleIndex", new object[] { subTitleIndex });
                stormPlayer.Call("setSubTitle", new object[] { true });
                stormPlayer.Call("setSubTitleType", new object[] { 0 });
                BraneTroCommon.Log("plugin");
                return;
            }
            BraneTroCommon.Log("outside");
            // A side file uses type 1. The list index goes through the player's
            // getSubTitlePlugList, and that result is passed to setSubTitleIndex. The file path is
            // then set and display switched on; the two boolean results are only logged.
            stormPlayer.Call("setSubTitleType", new object[] { 1 });
            bool isIndexSet = stormPlayer.Call<bool>("setSubTitleIndex", new object[]
			{
				stormPlayer.Call<int>("getSubTitlePlugList", new object[]
				{
					subTitleIndex
				})
			});
            BraneTroCommon.Log("setSubTitleIndex " + isIndexSet);
            bool isPathSet = stormPlayer.Call<bool>("setSubTitleFilePath", new object[]
			{
				subTitleData.path
			});
            BraneTroCommon.Log("setSubTitleFilePath " + isPathSet + " subTitle " + subTitleData.path);
            stormPlayer.Call("setSubTitle", new object[] { true });
        }

        public void setSubTitlePath(AndroidJavaObject stormPlayer, string subTitlePath)
        {
        }

        public string getSubTitleText(AndroidJavaObject stormPlayer)
        {
            // Returns an empty string unless a choice was made here and the player also reports
            // that it has a subtitle.
            if (this.hasSubTitle && stormPlayer.Call<bool>("hasSubTitle", new object[0]))
            {
                return stormPlayer.Call<string>("readSubInfo", new object[0]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Resets all state for a new video and puts the placeholder at index 0, which every index
        /// check above treats as "no subtitle".
        /// </summary>
        private void addSubTitleNo()
        {
            this.subtitlePlugIndex = -1;
            this.hasSubTitle = false;
            string name = "无字幕";
            this.subTitleList.Clear();
            SubTitleUtils.SubTitleData item = new SubTitleUtils.SubTitleData
            {
                name = name,
                path = name
            };
            this.subTitleList.Add(item);
        }
    }
}
