/*
 * Shows a long list as fixed-size pages of items built from a prefab, and scrolls between pages by
 * tweening a transform. Only a window of items around the current page is kept alive. Items get
 * their data lazily from the buffered `_datas` list, and more data is requested through
 * `NotifyGetData` as scrolling nears the buffer's end. `PagePanel` holds that shared state and the
 * item bookkeeping. `PageVerticalPanel` supplies vertical layout and the tweens, and each tween's
 * completion callback builds the next items and refreshes the visible set.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class PagePanel : OperatablePanel,IPagePanel
{

    protected Transform _transform;
    /// <summary>
    /// Data buffer indexed by item global index; it can be shorter than `TotalItemCount` until more
    /// is added through `AddData`.
    /// </summary>
    protected readonly List<object> _datas = new List<object>();
    /// <summary>
    /// Every live item, visible or preloaded, in creation order rather than index order.
    /// </summary>
    protected readonly List<PageItem> _pageItems = new List<PageItem>();

    /// <summary>
    /// Global index of the first item on the visible page.
    /// </summary>
    protected int CurrentStartIndex { get; set; }
    public int TotalItemCount { get; protected set; }
    public int CurrentPageIndex { get; protected set; }
    public int MaxPageItem = 5;
    public int ItemSpacing = 50;
    public bool AutoAlignment = true;
    public bool AlignCenter = true;
    public int PageCount
    {
        // Rounds up so a partial last page counts, e.g. 12 items at 5 per page gives 3.
        get { return Mathf.CeilToInt(TotalItemCount / (float)MaxPageItem); }
    }

    public bool IsFirstPage
    {
        get
        {
            return CurrentPageIndex == 0;
        }
    }

    public bool IsLastPage
    {
        get
        {
            // With no items `PageCount` is 0 and the index stays -1 after `SetTotalCount`, so this
            // is true.
            return CurrentPageIndex == PageCount - 1;
        }
    }

    public int? SelectedItemGlobalIndex { get; set; }

    public float AnimationTime = 0.5f;
    protected bool _forward;
    protected bool _isAnimating;

    public Vector2 ItemSize = new Vector2(200, 320);
    protected Vector3 _initialPositon;
    protected Vector3 TweenPos;
    public Transform TweenObjTransform;
    public GameObject ItemPrefab;
    public Action NotifyGetData;
   
    public Action PageChanged;
    public Action<int> InitCallback;

    protected override void Awake()
    {
        base.Awake();
        _transform = transform;
        _initialPositon = _transform.localPosition;
    }

    public virtual void SetTotalCount(int count)
    {

    }
    /// <summary>
    /// Returns counts, data, items and selection to an empty state but leaves the panel where it
    /// is, recording that spot as the next tween start.
    /// </summary>
    public void Reset()
    {
        _datas.Clear();
        RemoveAllPageItems();
        CurrentStartIndex = 0;
        TotalItemCount = 0;
        ClearItems();
        TweenPos = _transform.localPosition;
        CurrentPageIndex = 0;
        TotalItemCount = 0;
        SelectedItemGlobalIndex = null;
        NotifyPageChanged();

    }
    /// <summary>
    /// Appends to the buffer, then fills any existing items that were still waiting for data.
    /// </summary>
    public void AddData(List<object> data)
    {
        _datas.AddRange(data);
        SetData();
    }
    public void GotoNextPage()
    {
        if (_isAnimating)
        {
            return;
        }
        // Moves only if at least one item lies past the current page.
        if (CurrentStartIndex + MaxPageItem < TotalItemCount)
        {
            AnimateToNextPage();
        }
    }
    public void GotoPreviousPage()
    {
        if (_isAnimating)
        {
            return;
        }
        if (CurrentStartIndex > 0)
        {
            AnimateToPreviousPage();
        }
    }
   
    public void OnLeftButtonClick()
    {
        if (!Selected || _isAnimating)
        {
            return;
        }
        if (FocusedItemIndex == 0)
        {
            if (CurrentStartIndex > 0)
                AnimateToPreviousPage();
            return;
        }
     
    }
    public void OnRightButtonClick()
    {
        if (!Selected || _isAnimating)
        {
            return;
        }
        if (FocusedItemIndex == Items.Count - 1)
        {
            if ((CurrentStartIndex + MaxPageItem) < TotalItemCount)
                AnimateToNextPage();

            return;
        }
    
    }
    /// <summary>
    /// `FocusedItemIndex` below zero means nothing is focused yet, so only the new item gets
    /// `GotFocus`.
    /// </summary>
    public void Focus(int index, bool checkSelect=false)
    {
        // With checkSelect, focus moves only while the panel takes key input.
        if (checkSelect && !Selected)
        {
            return;
        }
        if (FocusedItemIndex >= 0)
        {
            Items[FocusedItemIndex].LostFocus();
        }
        Items[index].GotFocus();
    }
    protected virtual void AnimateToNextPage()
    {
        
    }

    protected virtual void AnimateToPreviousPage()
    {
        
    }


    protected virtual void OnTweenFinished()
    {
        TweenPos = _transform.localPosition;
    }

    /// <summary>
    /// Rebuilds the focusable list from items whose global index falls in the visible page, sorted
    /// by global index, and gives them local ids from 0.
    /// </summary>
    protected void RefreshItems()
    {
        List<PageItem> tempItems = new List<PageItem>();
        foreach (var item in _pageItems)
        {
            if (item.GlobalIndex >= CurrentStartIndex && item.GlobalIndex < CurrentStartIndex + MaxPageItem)
            {
                tempItems.Add(item);
            }
        }
        
        tempItems.Sort((x, y) => x.GlobalIndex.CompareTo(y.GlobalIndex));
        for (int i = 0; i < tempItems.Count; i++)
        {
            PageItem pageItem = tempItems[i];
            pageItem.Id = i;
            Items.Add(pageItem);
        }
        OnItemsChanged();
        // Destroys items outside [start - MaxPageItem, start + 2*MaxPageItem); with start 5 and 5
        // per page, indices 0 to 14 survive. It walks backwards so removals do not shift unvisited
        // entries.
        for (int i = _pageItems.Count - 1; i >= 0; i--)
        {
            PageItem item = _pageItems[i];
            if (item.GlobalIndex >= CurrentStartIndex + 2 * MaxPageItem || item.GlobalIndex < CurrentStartIndex - MaxPageItem)
            {
                _pageItems.Remove(item);
                DestroyPageItem(item);
            }

        }
        // Fills items created by the tween callback that have not received data yet.
        SetData();
    }

    protected void RemoveAllPageItems()
    {
        for (int i = _pageItems.Count - 1; i >= 0; i--)
        {
            PageItem item = _pageItems[i];
            _pageItems.Remove(item);
            DestroyPageItem(item);
        }
    }

    protected override void OnItemsChanged()
    {
        base.OnItemsChanged();
    }

    protected void SetData()
    {
       
        foreach (var item in _pageItems)
        {
            // Items past the buffered data stay empty until a later `AddData`.
            if (item.Data == null && item.GlobalIndex < _datas.Count)
            {
                item.SetData(_datas[item.GlobalIndex]);
            }
        }
    }
    /// <summary>
    /// Matches by reference, since `==` on `object` compares references, and reassigns the item's
    /// slot from the buffer to that item.
    /// </summary>
    public void SetItmeData(object data)
    {
        
        foreach (var item in _pageItems)
        {
            if (item.Data != null && data == item.Data && item.GlobalIndex < _datas.Count)
            {
                item.SetData(_datas[item.GlobalIndex]);
            }
        }
    }
    protected PageItem CreatePageItem(int index, Vector3 position)
    {
        // Scale is reset after parenting because `SetParent` keeps world transform and may change
        // local scale.
        GameObject item = Instantiate(ItemPrefab);
        PageItem pageItem = item.GetComponent<PageItem>();
        pageItem.Initialize(index);
        item.transform.SetParent(_transform);
        item.transform.localPosition = position;
        item.transform.localScale = Vector3.one;
        return pageItem;
    }

    protected void DestroyPageItem(PageItem item)
    {
        // Detaches first because `Destroy` is deferred to the end of the frame, so the item would
        // otherwise still count as a child until then.
        item.transform.SetParent(null);
        Destroy(item.gameObject);
    }

    protected virtual void NotifyPageChanged()
    {
        if (PageChanged != null)
        {
            PageChanged();
        }
    }
    protected override void OnItemSelected(OperatableItem operatableItem)
    {
        base.OnItemSelected(operatableItem);
        // Stored as a global index so the selection survives page changes.
        SelectedItemGlobalIndex = ((PageItem)operatableItem).GlobalIndex;
    }

    protected virtual float GetInitialPosition()
    {
        return 0;
    }
    protected virtual float GetitemPos(int index)
    {
        return 0;
    }
}
public class PageVerticalPanel : PagePanel
{
    public override void SetTotalCount(int count)
    {
        Debug.Log("SetTotalCount:" + count);
        // Starts at -1 because the forward branch of `OnTweenFinished` below increments it to 0.
        CurrentPageIndex = -1;
        TotalItemCount = count;
        int firstPageCount = Mathf.Min(TotalItemCount, MaxPageItem);
        Debug.Log("firstPageCount=" + firstPageCount);
        // Creates the first page starting at `CurrentStartIndex`, which `Reset` sets to 0.
        for (int i = 0; i < firstPageCount; i++)
        {
            int index = CurrentStartIndex + i;
            float positionY = GetitemPos(index);
            Debug.Log("positionY=" + positionY);
            _pageItems.Add(CreatePageItem(index, new Vector3(0, positionY, 0)));
        }
        _transform.localPosition = new Vector3(_transform.localPosition.x, GetInitialPosition(), _transform.localPosition.z);
        TweenPos = _transform.localPosition;
        Debug.Log("SetTotalCount TweenPos" + TweenPos); 

        _forward = true;


        // Run directly, without a tween, to preload the next page and refresh the visible items.
        OnTweenFinished();

        if (InitCallback != null)
        {
            InitCallback(PageCount);
        }

    }
    protected override void AnimateToNextPage()
    {
        _isAnimating = true;
        _forward = true;
        // Steps by the remaining items, up to one page. With 12 items, 5 per page and start 5, it
        // moves 2 rows of 370 units each (200 + 50 spacing), taking 2/5 of `AnimationTime`.
        int pageCount = Mathf.Min((TotalItemCount - CurrentStartIndex) - MaxPageItem, MaxPageItem);
        Tweener tweener = DOTween.To(() => TweenPos, x => TweenObjTransform.localPosition = x, new Vector3(TweenPos.x, TweenPos.y + pageCount * (ItemSize.y + ItemSpacing), TweenPos.z), (pageCount / (float)MaxPageItem) * AnimationTime);
        tweener.OnComplete(OnTweenFinished);
        tweener.SetEase(Ease.InOutSine);
        // The start index changes before the tween runs, so `OnTweenFinished` and the data request
        // already use the new page.
        CurrentStartIndex += pageCount;

       
        // Requests more data when the buffer does not reach the page after next and the total is
        // not yet loaded; e.g. start 10, 5 per page and 15 buffered of 30 triggers it.
        if ((CurrentStartIndex + 2*MaxPageItem > _datas.Count)&& _datas.Count < TotalItemCount)
        {
            if (NotifyGetData != null)
                NotifyGetData(); 
        }
        ClearItems();
        Debug.Log("AnimateToNextPage _transform .localPosition" + _transform.localPosition.ToString());
    }

    protected override void AnimateToPreviousPage()
    {
        _isAnimating = true;
        _forward = false;
        // Moves back by up to one page, never past index 0.
        int pageCount = Mathf.Min(CurrentStartIndex, MaxPageItem);
        Tweener tweener = DOTween.To(() => TweenPos, x => TweenObjTransform.localPosition = x, new Vector3(TweenPos.x, TweenPos.y - pageCount * (ItemSize.y + ItemSpacing), TweenPos.z), (pageCount / (float)MaxPageItem) * AnimationTime);
        tweener.OnComplete(OnTweenFinished);
        tweener.SetEase(Ease.InOutSine);
        CurrentStartIndex -= pageCount;
        Debug.Log("AnimateToPreviousPage _transform .localPosition" + _transform.localPosition.ToString());
        ClearItems();
       
    }
   

    protected override void OnTweenFinished()
    {
        Debug.Log("OnTweenFinished _transform .localPosition" + _transform.localPosition.ToString());
        if (TotalItemCount > 0)
        {
            if (_forward)
            {
                // Preloads the page after the new one, at indices start+MaxPageItem onward. A
                // negative count, as when there are fewer than two pages, creates nothing.
                int pageCount = Mathf.Min((TotalItemCount - CurrentStartIndex) - MaxPageItem, MaxPageItem);
                for (int i = 0; i < pageCount; i++)
                {
                    int index = CurrentStartIndex + MaxPageItem + i;
                    float positionY = GetitemPos(index);
                    _pageItems.Add(CreatePageItem(index, new Vector3(0, positionY, 0)));
                }
                CurrentPageIndex++;
                NotifyPageChanged();
            }
            else
            {
                int pageCount = Mathf.Min(CurrentStartIndex, MaxPageItem);
                for (int i = 0; i < pageCount; i++)
                {
                    // Creates the page before the new start, in descending index order.
                    int index = CurrentStartIndex - 1 - i;
                    float positionY = GetitemPos(index);
                    _pageItems.Add(CreatePageItem(index, new Vector3(0, positionY, 0)));
                }
                CurrentPageIndex--;
                NotifyPageChanged();
            }

        }
        RefreshItems();
        _isAnimating = false;
        base.OnTweenFinished();
    }
    protected override float GetInitialPosition()
    {
        if (AutoAlignment)
        {
            // Row pitch is item height plus spacing.
            float itemH = ItemSize.y + ItemSpacing;
            float itemTotalheight = Math.Min(TotalItemCount, MaxPageItem) * itemH;
            // Half the visible rows' height less half a row; 12 items, 5 per page and pitch 370
            // give 925 - 185 = 740.
            return itemTotalheight / 2 - itemH / 2;
        }
        Debug.Log("_initialPositon.y=" + _initialPositon.y);
        return _initialPositon.y;
    }
    protected override float GetitemPos(int index)
    {
        Debug.Log("GetitemPos index=" + index);
        // Both branches give the same value, (MaxPageItem-1)/2 rows above zero minus `index` rows.
        // With 5 per page and pitch 370, indices 0, 2, 4 and 5 sit at 740, 0, -740 and -1110.
        if (MaxPageItem%2!=0)
        {
            return 0.5f * (MaxPageItem-1) * (ItemSize.y + ItemSpacing) - index * (ItemSize.y + ItemSpacing);
        }
        return (0.5f * (MaxPageItem) - 0.5f - index) * (ItemSize.y + ItemSpacing);
    }

}
