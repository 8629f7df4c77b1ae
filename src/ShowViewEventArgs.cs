/// <summary>
/// Request to show a view. IsModal and IsCached are kept as given; ViewManager does not read them.
/// </summary>
public class ShowViewEventArgs : CustomEventArgs
{
    public ShowViewEventArgs(string viewName, bool isSynced, bool removePreviousView, bool isModal, bool isCached) : base("ShowView")
    {
        ViewName = viewName;
        IsSynced = isSynced;
        RemovePreviousView = removePreviousView;
        IsModal = isModal;
        IsCached = isCached;
    }

    public string ViewName { get; private set; }
    public bool RemovePreviousView { get; private set; }
    public bool IsModal { get; private set; }
    public bool IsCached { get; private set; }
    /// <summary>
    /// False leaves the view at the scene root, as a world-space view needs.
    /// </summary>
    public bool AddToUiRoot { get; set; }
}
