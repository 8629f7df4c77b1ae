/*
 * Shows a short-lived toast. A static Show instantiates the cached Message prefab under the
 * current UI root, sets its text, fades its CanvasGroup alpha to zero over showTime with DOTween,
 * and destroys it just after the fade. OnMessageHide runs from OnDestroy, so it fires whenever the
 * object is destroyed, by timeout or otherwise. The two Create overloads attach to the UI root
 * differently: one keeps the prefab's local layout with unit scale, the other sets a position near
 * the bottom and a given scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Message : MonoBehaviour
{
    private static GameObject _prefab;
    public Text Label;
    public System.Action OnMessageHide;

    private void OnDestroy()
    {
        if (OnMessageHide != null)
        { 
            OnMessageHide();
        }
    }

    public static Message Show(object content, float showTime = 2f)
    {
        Message msgbox = Create();
        // ToString lets any object be shown. OnMessageHide can be set on the returned instance
        // after the timer has started, since it is only read on destroy.
        msgbox.Display(content.ToString(), showTime);

        return msgbox;
    }

    public static Message Show(object content, Vector3 size, float showTime = 2f)
    {
        Message msgbox = Create(size);
        msgbox.Display(content.ToString(), showTime);

        return msgbox;
    }
	public void SetScale(Vector3 scaleSize)
	{
		transform.GetComponent<RectTransform> ().localScale = scaleSize;
	}

    private static Message Create(Vector3 size)
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load<GameObject>("Prefabs/Message");
        }
        
        GameObject instance = GameObject.Instantiate(_prefab);

        GameObject uiRoot = App.Instance.ViewManager.CurrentUiRoot;
        // Without a UI root the toast stays at the scene root with the prefab's own transform.
        if (uiRoot)
        {
            // SetParent keeps the world position here, but local position and scale are
            // overwritten right after.
            instance.transform.SetParent(uiRoot.transform);
            // In the root's local space y is -0.5*1080+100 = -440 on a 1080-pixel-high screen,
            // with z at -100.
            instance.transform.localPosition = new Vector3(0, -0.5f * Screen.height + 100.0f, -100);
            instance.transform.localScale = size;
        }

        return instance.GetComponent<Message>();
    }

    private static Message Create()
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load<GameObject>("Prefabs/Message");
        }

        GameObject instance = GameObject.Instantiate(_prefab);

        GameObject uiRoot = App.Instance.ViewManager.CurrentUiRoot;
        if (uiRoot)
        {
            RectTransform rect = instance.GetComponent<RectTransform>();
            // worldPositionStays is false, so the prefab's local layout is kept relative to the
            // new parent.
            rect.SetParent(uiRoot.GetComponent<RectTransform>() ,false);
            instance.transform.SetAsLastSibling();
            instance.transform.localScale = Vector3.one;
        }

        return instance.GetComponent<Message>();
    }

    private void Display(string content, float showTime)
    {
        Label.text = content;

        CanvasGroup canvas = this.GetComponent<CanvasGroup>();

        // Tweens alpha from its current value to 0 over showTime; SetAutoKill frees the tween once
        // it completes.
        DOTween.To(()=>{ return canvas.alpha; } ,x=> { canvas.alpha = x; } , 0 , showTime).SetAutoKill();

        // The extra 0.1 s lets the fade reach zero before the object is removed.
        Destroy(this.gameObject , showTime + 0.1f);
    }
}
