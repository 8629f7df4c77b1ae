/*
 * Listens to a PageHorizontalPanel. Awake subscribes to its page-change and init events, the init
 * callback stores the page count, and ChangePage forwards to the next or previous page. The count
 * is only caught if SetTotalCount runs after this Awake.
 */
using DG.Tweening;
using UnityEngine;

public class PageManager : MonoBehaviour
{
    private int _totalNumber;
    public PageHorizontalPanel PagePanel;

    private void Awake()
    {
        PagePanel.PageChanged += PageChanged;
        PagePanel.InitCallback += OnInitCallBack;
    }

    private void ChangePage(bool isnext)
    {
        if (isnext)
        {
            PagePanel.GotoNextPage();
        }
        else
        {
            PagePanel.GotoPreviousPage();
        }
    }

    private void PageChanged()
    {
    }

    private void OnInitCallBack(int totalNum)
    {
        _totalNumber = totalNum;
    }
}
