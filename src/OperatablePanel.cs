using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of items: reports which one is focused and raises ItemSelected when one is clicked.
/// </summary>
public class OperatablePanel : MonoBehaviour
{
    public List<OperatableItem> Items = new List<OperatableItem>();
    public Action<OperatableItem> ItemSelected;
    /// <summary>
    /// True while the panel takes key input; set by its owner.
    /// </summary>
    public bool Selected;

    /// <summary>
    /// Index in Items of the focused item, -1 when none is.
    /// </summary>
    public int FocusedItemIndex { get; internal set; }

    protected virtual void Awake()
    {
        OnItemsChanged();
    }

    public void ClearItems()
    {
        Items.Clear();
        FocusedItemIndex = -1;
    }

    /// <summary>
    /// Rebuilds Items from the items under this panel, in hierarchy order. An item destroyed this
    /// frame is still there until the frame ends.
    /// </summary>
    protected void ResetItems()
    {
        Items.Clear();
        Items.AddRange(GetComponentsInChildren<OperatableItem>());
        OnItemsChanged();
    }

    /// <summary>
    /// Call after changing Items: links each item to this panel.
    /// </summary>
    protected virtual void OnItemsChanged()
    {
        FocusedItemIndex = -1;
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].Panel = this;
            if (Items[i].Focused)
            {
                FocusedItemIndex = i;
            }
        }
    }

    internal void SelectItem(OperatableItem operatableItem)
    {
        OnItemSelected(operatableItem);
    }

    protected virtual void OnItemSelected(OperatableItem operatableItem)
    {
        if (ItemSelected != null)
        {
            ItemSelected(operatableItem);
        }
    }
}
