/*
 * Contract for a paged item panel: totals, page position and navigation, data loading, and
 * focusing items.
 */
using System.Collections.Generic;

public interface IPagePanel
{
    int TotalItemCount { get; }
    int CurrentPageIndex { get; }
    int PageCount { get; }
    bool IsFirstPage { get; }
    bool IsLastPage { get; }
    /// <summary>
    /// Nullable, so a panel can report that no item is selected.
    /// </summary>
    int? SelectedItemGlobalIndex { get; set; }
    void Reset();
    void SetTotalCount(int count);
    void AddData(List<object> data);
    void GotoNextPage();
    void GotoPreviousPage();
    void OnLeftButtonClick();
    void OnRightButtonClick();
    void Focus(int index, bool checkSelect = false);
}
