using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the app's controllers, so they live as long as the App object.
/// </summary>
public class ControllerManager : MonoBehaviour
{
    private readonly List<ControllerBase> _controllers = new List<ControllerBase>();

    public void AddControllers(List<ControllerBase> controllers)
    {
        _controllers.AddRange(controllers);
    }
}
