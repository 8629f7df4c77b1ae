using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UiTmpCheck
{
    [Fact]
    public void GazeDistance()
    {
        Engine.Reset();
        var camGo = new GameObject("Cam");
        Camera cam = camGo.AddComponent<Camera>();
        camGo.transform.position = new Vector3(0, 0, 1);
        var canvasGo = new GameObject("Canvas");
        canvasGo.AddComponent<Canvas>().worldCamera = cam;
        var target = new GameObject("Bar");
        target.transform.SetParent(canvasGo.transform, false);
        target.transform.position = new Vector3(1, 0, 6);
        target.transform.rotation = Quaternion.Euler(0, 30, 0);
        var es = new GameObject("ES").AddComponent<EventSystem>();
        EventSystem.Gaze = target;
        var list = new List<RaycastResult>();
        var data = new PointerEventData(es);
        es.RaycastAll(data, list);
        Assert.Single(list);
        data.pointerCurrentRaycast = list[0];
        Assert.Same(cam, data.enterEventCamera);
        Vector3 end = cam.transform.position + cam.transform.forward * (list[0].distance + cam.nearClipPlane);
        Assert.Equal(0f, target.transform.InverseTransformPoint(end).z, 4);
        System.Console.Error.WriteLine("DIST " + list[0].distance + " end " + end.x + "," + end.y + "," + end.z);
    }
}
