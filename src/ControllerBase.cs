/// <summary>
/// Plain class, not a component: controllers are created with new and kept by ControllerManager.
/// </summary>
public class ControllerBase
{
    protected void RegisterView(string viewName)
    {
        App.Instance.ViewManager.RegisterView(viewName);
    }
}
