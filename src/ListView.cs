/*
 * Keeps a vertical list of PageItem rows built from _itemPrefab under the layout group, which
 * places them by sibling order. Rows are appended at the bottom, inserted at the top, or removed
 * through a caller-supplied comparer, and each change ends with ResetItems and then UpdateHeight.
 * _pageItems keeps creation order, not display order, and is used only for counting and Data
 * lookups.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Timers;

public class ListView : OperatablePanel
{

    [SerializeField]private ScrollRect _srollRect;

    [SerializeField] private VerticalLayoutGroup _grid;

    [SerializeField] private GameObject _itemPrefab;

    [SerializeField] private int _itemHeight;

    private readonly List<PageItem> _pageItems = new List<PageItem>();

    private RectTransform _gridRectTransform;

    protected override void Awake()
    {
        base.Awake();
        _gridRectTransform = _grid.GetComponent<RectTransform>();

    }

    /// <summary>
    /// 追加数据
    /// </summary>
    /// <param name="datas"></param>
    public void AppendDatas(List<object> datas)
    {
        if (datas == null || datas.Count == 0)
        {
            return;
        }

        for (int i = 0; i < datas.Count; i++)
        {
            PageItem pageItem = CreatePageItem(datas[i]);
            pageItem.transform.SetAsLastSibling();
        }
        ResetItems();
        UpdateHeight();
    }

    /// <summary>
    /// 插入数据
    /// </summary>
    /// <param name="datas"></param>
    public void InsertDatas(List<object> datas)
    {
        if (datas == null || datas.Count == 0)
        {
            return;
        }

        // Walking backwards while moving each row to the front keeps the batch in its given order:
        // for a, b, c the rows go c, then b above it, then a, ending as a, b, c at the top.
        for (int i = datas.Count - 1; i >= 0; i--)
        {
            PageItem pageItem = CreatePageItem(datas[i]);
            pageItem.transform.SetAsFirstSibling();
        }
        ResetItems();
        UpdateHeight();
    }

    /// <summary>
    /// 移除数据
    /// </summary>
    /// <param name="datas"></param>
    public void RemoveDatas(List<object> datas,System.Func<object,object,bool> comparer)
    {
        if (datas == null || datas.Count == 0)
        {
            return;
        }
        for (int i = datas.Count - 1; i >= 0; i--)
        {
            // For each entry only the first row whose Data matches is removed, so removing
            // duplicate rows needs duplicate entries.
            PageItem item = _pageItems.FirstOrDefault(p => comparer(p.Data,datas[i]));
            if (item != null)
            {
                // Destroy only takes effect later in the frame, so the row is taken out of the
                // hierarchy, which ResetItems reads, and dropped from _pageItems, which the height
                // calculation uses.
                item.transform.SetParent(null);
                Destroy(item.gameObject);
                _pageItems.Remove(item);
            }
        }
        ResetItems();
        UpdateHeight();
    }

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="data"></param>
	public void UpdateItem(object data,System.Func<object,object,bool> comparer)
	{
		// Only the first matching row is updated, and layout and height are left as they are
		// because the row count does not change.
		PageItem item = _pageItems.FirstOrDefault(p => comparer(p.Data,data));
		if (item != null)
		{
			item.SetData(data);
		}
	}

    protected PageItem CreatePageItem(object data)
    {
        GameObject item = Instantiate(_itemPrefab);
        var pageItem = item.GetComponent<PageItem>();
        // Every list row is initialised with index 0, so GlobalIndex does not give its position in
        // this list.
        pageItem.Initialize(0);
        pageItem.SetData(data);

        RectTransform rectTransform = pageItem.GetComponent<RectTransform>();
        rectTransform.SetParent(_gridRectTransform);
        // SetParent keeps the world transform by default, which can alter the local scale under a
        // scaled canvas, so the scale is reset to one.
        rectTransform.localScale  = Vector3.one;
        _pageItems.Add(pageItem);
        return pageItem;
    }
 

    private void UpdateHeight()
    {
        // The height is row count times _itemHeight. For example, 5 rows of 80 give 400, which
        // lets the ScrollRect scroll the whole list.
        _gridRectTransform.sizeDelta = new Vector2(_gridRectTransform.sizeDelta.x,_pageItems.Count * _itemHeight);

    }
}
