/*
 * Shows a dialog in one of two modes: Confirm, with Yes and No buttons, or Prompt, with a single
 * Ok button. The static Show*Message overloads fill a missing title and button text with empty
 * strings, instantiate the cached prefab under the current UI root and configure it. Show destroys
 * whatever dialog is Current, so each new dialog replaces the previous one. A choice arrives from
 * ButtonPanel; it destroys the dialog, then calls CloseCallback for Ok, or ConfirmCallback with
 * true for Yes and false otherwise. Callbacks set on the returned instance after showing still
 * work, because they are read only when a button is picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public enum MessageboxMode
    {
        /// <summary>确认框</summary>
        Confirm,
        /// <summary>提示框</summary>
        Prompt,
    }

    private static GameObject _prefab;
    public MessageboxMode Mode;
    public Text TitleLabel;
    public Text ContentLabel;
    public Text YesLabel;
    public Text NoLabel;
    public Text OkLabel;
    public OperatableButton YesButton;
    public OperatableButton NoButton;
    public OperatableButton OkButton;
    public OperatablePanel ButtonPanel;

    public System.Action CloseCallback;
    public System.Action<bool> ConfirmCallback;

    public static MessageBox Current
    {
        get;
        private set;
    }

    public static MessageBox ShowConfirmMessage(string content)
    {
        // For example, ShowConfirmMessage("Quit?") ends with title "", content "Quit?" and both
        // button labels empty; the empty title hides the title label.
        return ShowConfirmMessage(content, string.Empty, string.Empty);
    }

    public static MessageBox ShowConfirmMessage(string content, string yesButtonContent, string noButtonContent)
    {
        return ShowConfirmMessage(string.Empty, content, yesButtonContent, noButtonContent);
    }

    public static MessageBox ShowConfirmMessage(string title, string content, string yesButtonContent, string noButtonContent)
    {
        MessageBox instance = Create();

        instance.ShowConfirm(title, content, yesButtonContent, noButtonContent);

        return instance;
    }

    public static MessageBox ShowPromptMessage(string content)
    {
        return ShowPromptMessage(content, string.Empty);
    }

    public static MessageBox ShowPromptMessage(string content, string okButtonContent)
    {
        return ShowPromptMessage(string.Empty, content, okButtonContent);
    }

    public static MessageBox ShowPromptMessage(string title, string content, string okButtonContent)
    {
        MessageBox instance = Create();

        instance.ShowPrompt(title, content, okButtonContent);

        return instance;
    }

	public void SetScale(Vector3 scaleSize)
	{
		transform.GetComponent<RectTransform> ().localScale = scaleSize;
	}

    private static MessageBox Create()
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load<GameObject>("Prefabs/MessageBox");
        }

		GameObject instance = GameObject.Instantiate(_prefab);

		GameObject uiRoot = App.Instance.ViewManager.CurrentUiRoot;
        if (uiRoot)
        {
            instance.GetComponent<RectTransform>().SetParent(uiRoot.GetComponent<RectTransform>(), false);
            instance.transform.SetAsLastSibling();
            // Zero local rotation makes the dialog face the same way as the UI root.
            instance.transform.localEulerAngles = Vector3.zero;
        }

        return instance.GetComponent<MessageBox>();
    }

    protected virtual void Awake()
    {
        // Runs by the time the dialog is active, so the handler is in place before Show*Message
        // returns.
        ButtonPanel.ItemSelected = OnButtonClick;
    }

    public  void Show()
    {
        // Also checks the GameObject, since Current may point at a component whose object was
        // already destroyed.
        if (Current != null && Current.gameObject)
        {
            Destroy(Current.gameObject);
        }

        gameObject.SetActive(true);
        // Set after the old dialog is destroyed, so the new dialog never destroys itself.
        Current = this;
    }

    public  void Hide()
    {
        Destroy(gameObject);

        // Clears Current whether or not this instance is the one stored there.
        Current = null;
    }

    private void ShowConfirm(string title, string content, string yesButtonContent, string noButtonContent)
    {
        Show();

        Mode = MessageboxMode.Confirm;

        TitleLabel.text = title;
        ContentLabel.text = content;
        YesLabel.text = yesButtonContent;
        NoLabel.text = noButtonContent;

        // An empty or null title or content hides its label. Button labels stay visible even when
        // their text is empty.
        TitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(title));
        ContentLabel.gameObject.SetActive(!string.IsNullOrEmpty(content));
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        OkButton.gameObject.SetActive(false);
    }

    private void ShowPrompt(string title, string content, string okButtonContent)
    {
        Show();

        Mode = MessageboxMode.Prompt;

        TitleLabel.text = title;
        ContentLabel.text = content;
        OkLabel.text = okButtonContent;

        TitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(title));
        ContentLabel.gameObject.SetActive(!string.IsNullOrEmpty(content));
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(true);
    }

    private void OnButtonClick(OperatableItem operatableItem)
    {
        // The Yes test is made before Hide. Any item other than Ok and Yes, including No, gives
        // ConfirmCallback(false).
        bool yes = operatableItem == YesButton;
        // Hide runs before the callbacks, so a callback that opens a new dialog keeps it as
        // Current.
        Hide();

        if (operatableItem == OkButton)
        {
            if (CloseCallback != null)
            {
                CloseCallback();
            }
        }
        else
        {
            if (ConfirmCallback != null)
            {
                ConfirmCallback(yes);
            }
        }
    }

	public static void CloseCurrent()
	{
		// Uses Unity's object truth test, so a Current whose object is already destroyed counts as
		// absent.
		if (MessageBox.Current)
		{
			GameObject.Destroy(MessageBox.Current.gameObject);
			MessageBox.Current = null;
		}
	}
}
