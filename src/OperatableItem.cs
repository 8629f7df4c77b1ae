using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Something the gaze or a finger can focus and click. Pointer enter and exit focus it, a click
/// selects it. Behaviour comes from the pointer events only: subclasses such as PageItem declare
/// their own Awake, Update and OnDisable.
/// </summary>
public class OperatableItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Set by SuperPlayerManager when the headset view is switched on or off.
    /// </summary>
    public static bool IsVrMode;

    public int Id;
    public bool Selected;
    /// <summary>
    /// False refuses clicks on an item that is already Selected.
    /// </summary>
    public bool ReSelectable;
    /// <summary>
    /// Shown while focused or selected; NormalObject otherwise. Either may be left empty.
    /// </summary>
    public GameObject FocusedObject;
    public GameObject NormalObject;

    public Action<OperatableItem> GotFocuseCallback;
    public Action<OperatableItem> LostFocusCallback;
    public Action<OperatableItem> SelectCallback;

    /// <summary>
    /// The panel whose Items hold this item; set by the panel's OnItemsChanged.
    /// </summary>
    internal OperatablePanel Panel;

    public bool Focused { get; private set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GotFocus();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        LostFocus();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Selected && !ReSelectable)
        {
            return;
        }
        if (SelectCallback != null)
        {
            SelectCallback(this);
        }
        if (Panel != null)
        {
            Panel.SelectItem(this);
        }
    }

    public virtual void GotFocus()
    {
        Focused = true;
        UpdateSelectedSprite();
        if (Panel != null)
        {
            Panel.FocusedItemIndex = Panel.Items.IndexOf(this);
        }
        if (GotFocuseCallback != null)
        {
            GotFocuseCallback(this);
        }
    }

    public virtual void LostFocus()
    {
        Focused = false;
        UpdateSelectedSprite();
        if (Panel != null && Panel.FocusedItemIndex == Panel.Items.IndexOf(this))
        {
            Panel.FocusedItemIndex = -1;
        }
        if (LostFocusCallback != null)
        {
            LostFocusCallback(this);
        }
    }

    /// <summary>
    /// Shows the focused look while focused or selected, the normal look otherwise.
    /// </summary>
    public virtual void UpdateSelectedSprite()
    {
        bool focusedLook = Focused || Selected;
        if (FocusedObject != null)
        {
            FocusedObject.SetActive(focusedLook);
        }
        if (NormalObject != null)
        {
            NormalObject.SetActive(!focusedLook);
        }
    }
}
