using UnityEngine;

/// <summary>
/// A view shown by ViewManager from the prefab Views/&lt;Name&gt;.
/// </summary>
public class ViewBase : MonoBehaviour
{
    /// <summary>
    /// The name it was shown under; set by ViewManager.
    /// </summary>
    public string Name { get; set; }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Removes the view; the object goes at the end of the frame.
    /// </summary>
    public void Hide()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Gamepad Back while this is the shown view.
    /// </summary>
    public virtual void OnBackButtonUp()
    {
    }
}
