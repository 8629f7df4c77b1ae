/*
 * Pages a horizontal strip of items by sliding a container with DOTween, where item i sits at x =
 * i × (ItemSize.x + ItemSpacing). Besides the visible page it keeps the neighbouring page built in
 * the direction of travel. Each move shifts CurrentStartIndex and clears items, and
 * OnTweenFinished then creates the page ahead and updates the page index. SetTotalCount starts
 * this cycle by building the first page and calling OnTweenFinished as if a forward move had just
 * ended.
 */
using UnityEngine;
using DG.Tweening;

public class PageHorizontalPanel : PagePanel
{
    public override void SetTotalCount(int count)
    {
        Debug.Log("SetTotalCount" + count);

        // Starts at -1 because the forward OnTweenFinished call below raises it to 0.
        CurrentPageIndex = -1;

        TotalItemCount = count;

        for (int i = 0, len = Mathf.Min(TotalItemCount, MaxPageItem); i < len; i++)
        {
            var index = CurrentStartIndex + i;
            var offset = index * (ItemSize.x + ItemSpacing);
            _pageItems.Add(CreatePageItem(index, new Vector3(offset, 0, 0)));
        }

        _transform.localPosition = new Vector3(GetInitialPosition(), _transform.localPosition.y, _transform.localPosition.z);
        TweenPos = _transform.localPosition;

        Debug.Log("TweenPos" + TweenPos);

        _forward = true;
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

        // 最后一页时，显示的数量可能不是MaxPageItem
        var count = Mathf.Min(TotalItemCount - CurrentStartIndex - MaxPageItem, MaxPageItem);
        // Example: 10 items, MaxPageItem 4 and start 4 give count 2, so the strip slides left two
        // slots over half of AnimationTime and the start becomes 6.
        var tweener = DOTween.To(() => TweenPos,
            x => TweenObjTransform.localPosition = x, new Vector3(TweenPos.x - ((ItemSize.x + ItemSpacing) * count), TweenPos.y, TweenPos.z), (float)count / MaxPageItem * AnimationTime);
        tweener.OnComplete(OnTweenFinished);

        //当播放动画以及播放完毕时，带数据的起始项变为：
        CurrentStartIndex += count;

        //取之前剩余最后的几项+　一整页数据
        if (CurrentStartIndex + 2 * MaxPageItem > _datas.Count && _datas.Count < TotalItemCount)
        {
            // More data is requested when fewer than two pages are loaded past the new start and
            // not all items are loaded yet. For example, start 4, MaxPageItem 4 and 10 of 20
            // loaded gives 12 > 10.
            if (NotifyGetData != null)
            {
                NotifyGetData();
            }
        }

        ClearItems();
    }


    protected override void AnimateToPreviousPage()
    {
        _isAnimating = true;
        _forward = false;

        // Moving back never passes index 0. From start 2 with MaxPageItem 4, only two slots are
        // shifted.
        var count = Mathf.Min(CurrentStartIndex, MaxPageItem);
        var tweener = DOTween.To(() => TweenPos,
            x => TweenObjTransform.localPosition = x, new Vector3(TweenPos.x + ((ItemSize.x + ItemSpacing) * count), TweenPos.y, TweenPos.z), (float)count / MaxPageItem * AnimationTime);
        tweener.OnComplete(OnTweenFinished);

        //当播放动画以及播放完毕时，带数据的起始项变为：
        CurrentStartIndex -= count;

        ClearItems();
    }

    protected override void OnTweenFinished()
    {
        // With no items nothing is built and the page index stays the same, but items are still
        // refreshed and the animating flag is still cleared.
        if (TotalItemCount > 0)
        {
            if (_forward)
            {
                // 最后一页时，显示的数量可能不是MaxPageItem
                var count = Mathf.Min(TotalItemCount - CurrentStartIndex - MaxPageItem, MaxPageItem);

                for (int i = 0; i < count; i++)
                {
                    var index = CurrentStartIndex + MaxPageItem + i;

                    //获取左边界
                    var offset = index * (ItemSize.x + ItemSpacing);
                    _pageItems.Add(CreatePageItem(index, new Vector3(offset, 0, 0)));
                }

                CurrentPageIndex++;
                NotifyPageChanged();
            }
            else
            {
                // TotalItemCount 实际数据数量

                var count = Mathf.Min(CurrentStartIndex, MaxPageItem);

                for (int i = 0; i < count; i++)
                {
                    // CurrentStartIndex 当前显示的初始下标
                    var index = CurrentStartIndex - 1 - i;

                    var offset = index * (ItemSize.x + ItemSpacing);
                    _pageItems.Add(CreatePageItem(index, new Vector3(offset, 0, 0)));
                }

                CurrentPageIndex--;
                NotifyPageChanged();
            }

        }

        Debug.Log("OnTweenFinished TweenPos" + TweenPos);
        RefreshItems();
        Debug.Log("OnTweenFinished TweenPos" + TweenPos);

        _isAnimating = false;
        base.OnTweenFinished();
    }

    protected override float GetInitialPosition()
    {
        if (AutoAlignment)
        {
            var offset = (ItemSize.x + ItemSpacing);
            var total = MaxPageItem * offset;

            if (AlignCenter)
            {
                total = System.Math.Min(TotalItemCount, MaxPageItem) * offset;
            }

            // Centres the row on x = 0, since item 0 sits at 0. For example, width 100, spacing 20
            // and five slots give offset 120, total 600 and position -240, spreading items from
            // -240 to 240.
            return -(total / 2 - offset / 2);
        }
        return _initialPositon.x;
    }
}
