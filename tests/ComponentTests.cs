using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Data for the list-view test; the sameId comparer matches rows by Id alone, so Title is free
    /// to change.
    /// </summary>
    private record Row(int Id, string Title);

    /// <summary>
    /// OnLocalize is private, so it can be reached only by name; each call records its sender
    /// argument.
    /// </summary>
    private class Receiver : MonoBehaviour
    {
        public List<UnityEngine.Object> Senders = new List<UnityEngine.Object>();
        private void OnLocalize(UnityEngine.Object sender) { Senders.Add(sender); }
    }

    // Sets a field as the scene file does: public or [SerializeField], declared here or in a base class.
    private static void Set(object target, string name, object value)
    {
        Type type = target.GetType();
        // Walks from the runtime type up through base types until one declares the field; a name
        // declared nowhere ends with type null, and that throws NullReferenceException.
        while (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType;
        }
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
    }

    // An asset object, as a prefab is: outside the scene until instantiated.
    private static GameObject Prefab(string name)
    {
        // Goes through reflection because the asset form is reached only by a non-public
        // constructor taking a name and a flag.
        return (GameObject)Activator.CreateInstance(typeof(GameObject), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { name, true }, null);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // With worldPositionStays false the child keeps its local position, rotation and scale
        // relative to the new parent.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    [Fact]
    public void AudioManagerPlaysTheClipOfTheTypeAndReusesTheCachedOne()
    {
        Engine.Reset();
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Each play is seen as a console line starting PlayClipAtPoint, so standard output is
        // captured here and restored in finally.
        Console.SetOut(log);
        Func<string[]> played = () => log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("PlayClipAtPoint")).ToArray();
        try
        {
            // The first play has to load the clip, so nothing is heard until the next Step.
            AudioManager.Instance.Play(AudioType.Ok);
            Assert.Empty(played());
            Engine.Step();
            Assert.Equal(new[] { "PlayClipAtPoint: Ok" }, played());
            // The cached clip plays at once; a load would wait for the next frame.
            AudioManager.Instance.Play(AudioType.Ok);
            Assert.Equal(new[] { "PlayClipAtPoint: Ok", "PlayClipAtPoint: Ok" }, played());
        }
        finally
        {
            Console.SetOut(stdout);
        }
    }

    [Fact]
    public void PageItemScalesUpOnFocusBackAfterAndShowsItsMask()
    {
        Engine.Reset();
        var go = new GameObject("Item");
        go.SetActive(false);
        PageItem item = go.AddComponent<PageItem>();
        item.Texture = Child(go, "Texture").AddComponent<Image>();
        // Graphic.material falls back to one shared default material, so the Texture needs its own
        // material for _Scale to be set on that image alone.
        item.Texture.material = new Material();
        item.Mask = Child(go, "Mask").AddComponent<Image>();
        go.SetActive(true);
        Engine.Step();

        item.GotFocus();
        // The focus tween is midway (1.05 to 1.15) after 0.1 s and reaches 1.2 by 0.4 s; LostFocus
        // brings it back to 1 within another 0.4 s.
        Engine.Run(0.1f);
        Assert.InRange(item.Texture.material.GetFloat("_Scale"), 1.05f, 1.15f);
        Engine.Run(0.3f);
        Assert.Equal(1.2f, item.Texture.material.GetFloat("_Scale"), 3);

        item.LostFocus();
        Engine.Run(0.4f);
        Assert.Equal(1f, item.Texture.material.GetFloat("_Scale"), 3);

        item.ShowMask(false);
        // ShowMask switches only the Mask image's enabled flag.
        Assert.False(item.Mask.enabled);
        item.ShowMask(true);
        Assert.True(item.Mask.enabled);
    }

    private static List<object> Numbers(int from, int to)
    {
        // Half-open range as strings: Numbers(10, 12) gives "10" and "11".
        return Enumerable.Range(from, to - from).Select(i => (object)i.ToString()).ToList();
    }

    private static string Shown(PagePanel panel)
    {
        return string.Join(",", panel.Items.Cast<PageItem>().Select(i => i.GlobalIndex + "=" + i.Data));
    }

    private static string Places(PagePanel panel)
    {
        // Positions are rounded so the test can check that items sit in the same slots before and
        // after paging.
        return string.Join(";", panel.Items.Select(i => Mathf.RoundToInt(i.transform.position.x) + "," + Mathf.RoundToInt(i.transform.position.y)));
    }

    [Theory]
    [InlineData(typeof(PageHorizontalPanel))]
    [InlineData(typeof(PageVerticalPanel))]
    public void PagePanelPagesTwelveItemsFiveAPageAskingForDataAndKeepingTheSelection(Type type)
    {
        Engine.Reset();
        GameObject prefab = Prefab("Item");
        prefab.AddComponent<PageItem>();
        var go = new GameObject("Panel");
        go.SetActive(false);
        var panel = (PagePanel)go.AddComponent(type);
        panel.ItemPrefab = prefab;
        panel.TweenObjTransform = go.transform;
        go.SetActive(true);
        int requests = 0;
        // When asked, the panel gets the last two items, 10 and 11; requests counts how often it
        // asked.
        panel.NotifyGetData = () => { requests++; panel.AddData(Numbers(10, 12)); };

        // 12 items in pages of five gives three pages (starting at 0, 5 and 7), while only items 0
        // to 9 are loaded at first.
        panel.SetTotalCount(12);
        panel.AddData(Numbers(0, 10));
        Assert.Equal("0=0,1=1,2=2,3=3,4=4", Shown(panel));
        Assert.Equal(3, panel.PageCount);
        string places = Places(panel);
        PageItem first = (PageItem)panel.Items[0];
        first.OnPointerClick(null);
        Assert.Equal(0, panel.SelectedItemGlobalIndex);

        // Focus moves within the page; with checkSelect only while the panel takes key input.
        panel.Focus(1);
        // Focus with checkSelect does nothing while the panel is not Selected, so focus stays on
        // index 1.
        panel.Focus(4, true);
        Assert.Equal(1, panel.FocusedItemIndex);
        panel.Selected = true;
        panel.Focus(4, true);
        Assert.Equal((false, true, 4), (panel.Items[1].Focused, panel.Items[4].Focused, panel.FocusedItemIndex));

        // Right on the page's last item: the second page leaves fewer than two pages of loaded data
        // ahead, so it asks for the rest.
        panel.OnRightButtonClick();
        Assert.Equal(1, requests);
        // Running 0.6 s lets the page tween finish before the items and their positions are read.
        Engine.Run(0.6f);
        Assert.Equal("5=5,6=6,7=7,8=8,9=9", Shown(panel));
        Assert.Equal(places, Places(panel));

        // The last page moves by 2 items only.
        panel.GotoNextPage();
        Engine.Run(0.6f);
        Assert.Equal("7=7,8=8,9=9,10=10,11=11", Shown(panel));
        Assert.Equal(places, Places(panel));
        Assert.True(panel.IsLastPage);
        // All 12 items are loaded by now, so moving on does not ask for data again.
        Assert.Equal(1, requests);
        // Going to the next page from the last one leaves CurrentPageIndex at 2.
        panel.GotoNextPage();
        Engine.Run(0.6f);
        Assert.Equal(2, panel.CurrentPageIndex);

        // Item 0 is gone, two pages back, but its selection is kept.
        Assert.True(first == null);
        // The == comparison uses Unity's overload, which treats a destroyed object as null.
        Assert.Equal(0, panel.SelectedItemGlobalIndex);

        // Back from the last page (start 7) moves a full page of five, so items 2 to 6 show at
        // page index 1.
        panel.GotoPreviousPage();
        Engine.Run(0.6f);
        Assert.Equal("2=2,3=3,4=4,5=5,6=6", Shown(panel));
        Assert.Equal(1, panel.CurrentPageIndex);
    }

    [Fact]
    public void ListViewAppendsInsertsRemovesAndUpdatesRows()
    {
        Engine.Reset();
        GameObject prefab = Prefab("Row");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<PageItem>();
        var go = new GameObject("List");
        go.SetActive(false);
        ListView list = go.AddComponent<ListView>();
        VerticalLayoutGroup grid = Child(go, "Grid").AddComponent<VerticalLayoutGroup>();
        // These fields are private and serialized, so the reflection helper sets them; the field
        // names are used as they stand.
        Set(list, "_srollRect", go.AddComponent<ScrollRect>());
        Set(list, "_grid", grid);
        Set(list, "_itemPrefab", prefab);
        Set(list, "_itemHeight", 80);
        go.SetActive(true);
        Func<object, object, bool> sameId = (a, b) => ((Row)a).Id == ((Row)b).Id;
        Func<string> rows = () => string.Join(",", grid.GetComponentsInChildren<PageItem>().Select(p => ((Row)p.Data).Title));
        Func<float> height = () => ((RectTransform)grid.transform).sizeDelta.y;

        // Appended rows go at the end and inserted rows at the front; four rows of 80 make the
        // grid 320 tall.
        list.AppendDatas(new List<object> { new Row(1, "a"), new Row(2, "b") });
        list.InsertDatas(new List<object> { new Row(3, "x"), new Row(4, "y") });
        Assert.Equal("x,y,a,b", rows());
        Assert.Equal(320f, height());

        // Id 1 is removed and Id 9 matches nothing; height and Items update at once, but the row
        // objects are read from the grid only after a Step.
        list.RemoveDatas(new List<object> { new Row(1, "?"), new Row(9, "?") }, sameId);
        Assert.Equal(240f, height());
        Assert.Equal(3, list.Items.Count);
        Engine.Step();
        Assert.Equal("x,y,b", rows());

        // An update replaces the data of the row with the same Id; Id 9 matches no row, so no row
        // is added and the height stays at 240.
        list.UpdateItem(new Row(4, "y2"), sameId);
        list.UpdateItem(new Row(9, "z"), sameId);
        Assert.Equal("x,y2,b", rows());
        Assert.Equal(240f, height());
    }

    [Fact]
    public void ShowFpsColoursAndLabelsItsTextByTheFrameRate()
    {
        Engine.Reset();
        var go = new GameObject("Fps");
        go.SetActive(false);
        Text text = go.AddComponent<Text>();
        ShowFps fps = go.AddComponent<ShowFps>();
        go.SetActive(true);
        // Runs until the next redraw; the counter is off for the first `skipped` frames after the last.
        Action<int> next = skipped =>
        {
            // Clearing the text lets RunUntil detect the next redraw; disabling the counter for
            // some frames lowers the measured rate.
            text.text = "";
            fps.enabled = false;
            Engine.Run(skipped / 60f);
            fps.enabled = true;
            Assert.True(Engine.RunUntil(() => text.text != "", 1f));
        };

        next(0);
        next(0);
        // With no frames skipped the label reads 60 in green, and the text is not a raycast
        // target.
        Assert.Equal("Fps: 60", text.text);
        Assert.Equal(new Color(0f, 1f, 0f), text.color);
        Assert.False(text.raycastTarget);

        // Skipping 8 frames gives 44 or 45 in yellow; skipping 20 gives 20 to 22 in red.
        next(8);
        Assert.Matches("^Fps: 4[4-5]$", text.text);
        Assert.Equal(new Color(1f, 1f, 0f), text.color);

        next(20);
        Assert.Matches("^Fps: 2[0-2]$", text.text);
        Assert.Equal(new Color(1f, 0f, 0f), text.color);
    }

    [Fact]
    public void I2CoroutineManagerRunsAcrossSceneLoadsAndEventCallbackSendsToItsTarget()
    {
        Engine.Reset();
        bool done = false;
        IEnumerator Wait()
        {
            yield return new WaitForSeconds(0.5f);
            done = true;
        }
        // The coroutine starts before the scene load and is expected to survive it: it is
        // unfinished at 0.3 s and done by 0.6 s.
        I2.CoroutineManager.Start(Wait());
        SceneManager.RegisterScene("next", () => { });
        SceneManager.LoadScene("next");
        Engine.Run(0.3f);
        Assert.False(done);
        Engine.Run(0.3f);
        Assert.True(done);

        Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
        // With Target set, Execute calls OnLocalize on the target and passes its argument as the
        // sender.
        var callback = new EventCallback { Target = receiver, MethodName = "OnLocalize" };
        callback.Execute(receiver.gameObject);
        // Without a Target, no call reaches the receiver, and after the receiver is destroyed the
        // first callback records nothing either, so only one sender is recorded.
        new EventCallback { MethodName = "OnLocalize" }.Execute(receiver);
        UnityEngine.Object.DestroyImmediate(receiver.gameObject);
        callback.Execute(receiver);
        Assert.Equal(new UnityEngine.Object[] { receiver.gameObject }, receiver.Senders);
    }
}
