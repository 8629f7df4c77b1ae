/// <summary>
/// Holds the string names and values for usage report events: report type values; keys for page
/// type, click type, list title, list position, clicked item URL, home list and language; and the
/// values that go with some of these keys. Names pair keys with their values by prefix, such as
/// `PageTypeKey` with the `PageTypeKey_*` members and `ClickTypeKey` with the `ClickTypeValue_*`
/// members. The members are `const`, so their values are copied into calling code at compile time.
/// Changing one requires rebuilding every assembly that uses it.
/// </summary>
public class ReportConstants
{
    public const string ReportType_Activate = "goactive";

    public const string ReportType_Error = "goerror";
    public const string ReportType_Click = "goclick";
    public const string ReportType_VV = "govv";

    //pagetype String       页面类型
    public const string PageTypeKey = "pagetype";

    //首页
    public const string PageTypeKey_Home = "index";

    //本地列表
    public const string PageTypeKey_Local = "local_list";
    //推流列表
    public const string PageTypeKey_Stream = "stream";
    //网络设置
    public const string PageTypeKey_network = "network";
    //语言设置
    public const string PageTypeKey_language = "language";

    //clicktype   String  点击按钮类型
    public const string ClickTypeKey = "clicktype";

    //播放
    public const string ClickTypeValue_Play = "play";

    public const string ClickTypeValue_Jump = "jump";

    public const string ClickTypeValue_Ok = "ok";

    public const string ClickTypeValue_Cancle = "cancle";

    //截图按钮
    public const string ClickTypeValue_Cut = "cut";
    //click_list_title String        列表标题,在列表较多时.不定量,这时请填写总标题(首页index传要固定.其他page则是点击之前那个页面的 list-title 用于标记点击位置
    public const string ClickListTitleKey = "click_list_title";
    //click_list_format String        第几列宫格.从0开始 (背景介绍(0-0),介绍
    public const string ClickListFormatKey = "click_list_format";

    //click_list_url    String    点击作品的url
    public const string ClickListUrlKey = "click_list_url";



    public const string HomeIndex_listKey = "index_list";
    public const string HomeIndex_listKey_local = "local_index";
    //推流列表
    public const string HomeIndex_listKey_stream = "stream_index";
    //更多
    public const string HomeIndex_listKey_more = "more_index";

    //语言
    public const string LanguagetypeKey = "language_type";
}
