using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows views from their prefabs and sends the gamepad Back key to the shown one.
/// </summary>
public class ViewManager : MonoBehaviour
{
    /// <summary>
    /// Name of the UI root canvas each screen holds; only the active screen's is found.
    /// </summary>
    private const string UiRootName = "UiRoot";

    private readonly Dictionary<string, string> _viewPaths = new Dictionary<string, string>();
    private ViewBase _currentView;
    private InputManager _inputManager;

    public GameObject CurrentUiRoot
    {
        get { return GameObject.Find(UiRootName); }
    }

    public void RegisterView(string viewName)
    {
        _viewPaths[viewName] = "Views/" + viewName;
    }

    public ViewBase ShowView(ShowViewEventArgs showViewEventArgs)
    {
        if (showViewEventArgs.RemovePreviousView && _currentView != null)
        {
            _currentView.Hide();
        }

        GameObject view = Instantiate(Resources.Load<GameObject>(_viewPaths[showViewEventArgs.ViewName]));
        view.name = showViewEventArgs.ViewName;
        if (showViewEventArgs.AddToUiRoot)
        {
            view.transform.SetParent(CurrentUiRoot.transform, false);
        }

        _currentView = view.GetComponent<ViewBase>();
        _currentView.Name = showViewEventArgs.ViewName;
        return _currentView;
    }

    private void Update()
    {
        // Listens to the scene's InputManager, found again after a scene load.
        if (_inputManager == null && InputManager.Instance != null)
        {
            _inputManager = InputManager.Instance;
            _inputManager.ButtonUpAction += OnButtonUp;
        }
    }

    private void OnButtonUp(InputKey key)
    {
        if (key == InputKey.Back && _currentView != null)
        {
            _currentView.OnBackButtonUp();
        }
    }
}
