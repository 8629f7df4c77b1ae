/*
 * Provides a pointer fixed at the screen centre. Each frame it raycasts from there and sends
 * pointer enter and exit events as the hit object changes. An object kept under the centre is
 * clicked automatically every ClickTime seconds. Click can also be called from outside, which
 * restarts the dwell timer. UpdateModule picks a hover or normal cursor texture depending on
 * whether something is hovered and passes its native id to a 3D overlay call. The two textures are
 * loaded once into static fields shared by all instances, and their ids are read in Start, so
 * Awake must have loaded them first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorInputModule : BaseInputModule
{
    /// <summary>单击间隔（秒）</summary>
    private const float ClickTime = 1.5f;
    private static Texture _cursorNormal;
    private static int _cursorNormalId;
    private static Texture _cursorHover;
    private static int _cursorHoverId;
    /// <summary>
    /// Holds the object hit in the previous Process call; comparing against it detects enter and
    /// exit transitions.
    /// </summary>
    private GameObject _lastGameObject;
    private PointerEventData _pointerData;

    public bool ShowCursor { get; set; }
    /// <summary>
    /// When true, Process returns at once, so hover state, events and dwell clicks freeze.
    /// </summary>
    public bool Disable { get; set; }

    protected override void Awake()
    {
        base.Awake();

        if (_cursorNormal == null)
        {
            _cursorNormal = Resources.Load<Texture>("Texture/cursor_normal");
        }
        if (_cursorHover == null)
        {
            _cursorHover = Resources.Load<Texture>("Texture/cursor_hover");
        }

        ShowCursor = true;
    }

    protected override void Start()
    {
        base.Start();

        // Needs both textures from Awake; each native pointer is narrowed to an int id for the
        // overlay call.
        _cursorNormalId = _cursorNormal.GetNativeTexturePtr().ToInt32();
        _cursorHoverId = _cursorHover.GetNativeTexturePtr().ToInt32();
    }

    public override void UpdateModule()
    {
        base.UpdateModule();

        // Hover comes from pointerEnter, which Process sets, so the cursor reflects the last
        // processed raycast.
        int cursorId = IsPointerOverGameObject(0) ? _cursorHoverId : _cursorNormalId;

        if (ShowCursor)
        {
            MojingSDK.Unity_SetOverlay3D(3, cursorId, 0.02f, 0.02f, 3);
        }
        else
        { 
            // When ShowCursor is false, id 0 is sent instead of a texture id.
            MojingSDK.Unity_SetOverlay3D(3, 0, 0.02f, 0.02f, 3);
        }
    }

    public override void ActivateModule()
    {
        // Process uses _pointerData without a null check, so it relies on this having run;
        // DeactivateModule clears it again.
        if (_pointerData == null)
        {
            _pointerData = new PointerEventData(eventSystem);
        }
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();
        _pointerData = null;
    }

    public override bool IsPointerOverGameObject(int pointerId)
    {
        // pointerId is ignored: there is a single centre pointer, so every id reports the same
        // state.
        return _pointerData != null && _pointerData.pointerEnter != null;
    }

    public override void Process()
    {
        if (!enabled || Disable)
        {
            return;
        }

        // Reset marks the reused event data as unused. The position is always the screen centre,
        // e.g. (960, 540) on a 1920x1080 screen.
        _pointerData.Reset();
        _pointerData.position = new Vector2(0.5f * Screen.width, 0.5f * Screen.height);

        eventSystem.RaycastAll(_pointerData, m_RaycastResultCache);
        _pointerData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
        // Cleared so the next frame's RaycastAll starts from an empty list.
        m_RaycastResultCache.Clear();

        GameObject go = _pointerData.pointerCurrentRaycast.gameObject;

        // There are three cases: a new object was entered, the pointer left everything, or the
        // same object is still hovered. Only the last case advances the dwell click.
        if (go != _lastGameObject)
        {
            //first frame enter
            if (go != null)
            {
                ExecutePointExitForPreviousObject(_lastGameObject, go);
                // Records when hovering began so CheckAndClick can measure the dwell.
                _pointerData.clickTime = Time.time;
                _pointerData.pointerEnter = go;
                ExecuteEvents.ExecuteHierarchy(go, _pointerData, ExecuteEvents.pointerEnterHandler);
            }
            else
            {
                ExecutePointExitForPreviousObject(_lastGameObject, null);
                _pointerData.pointerEnter = null;
            }
        }
        else if (_pointerData.pointerEnter != null)
        {
            CheckAndClick();
        }

        _lastGameObject = go;
    }

    /// <summary>
    /// 如果子对象与父对象的关系变化了，则父对象收到OnExit而子对象未收到。这里手动调用父对象未收到OnExit的方法
    /// </summary>
    /// <param name="lastGameObject"></param>
    /// <param name="currentGameObject"></param>
    private void ExecutePointExitForPreviousObject(GameObject lastGameObject, GameObject currentGameObject)
    {
        if (lastGameObject == null)
        {
            return;
        }

        // Walks from the previous object up to the root and sends exit to every ancestor that does
        // not also contain the new object. For example, moving from A/B/C to A/D sends exit to C
        // and B but not to A. When the new object is null, every ancestor gets exit.
        Transform lastTransform = lastGameObject.transform;
        Transform currentTransform = currentGameObject != null ? currentGameObject.transform : null;

        while (lastTransform != null)
        {
            if (currentTransform == null || !currentTransform.IsChildOf(lastTransform))
            {
                //this is the GameObject which we didn't receive OnExit message
                ExecuteEvents.Execute(lastTransform.gameObject, _pointerData, ExecuteEvents.pointerExitHandler);
            }

            lastTransform = lastTransform.parent;
        }
    }

    private void CheckAndClick()
    {
        // With ClickTime at 1.5 s, hovering since t=10.0 first clicks at t>=11.5. Click resets
        // clickTime, so steady hovering clicks again every 1.5 s.
        if (Time.time - _pointerData.clickTime < ClickTime)
        {
            return;
        }

        Click();
    }

    public void Click()
    {
        // Guarded because Click is public and may be called while the module is inactive
        // (_pointerData null) or nothing is hovered.
        if (_pointerData != null && _pointerData.pointerEnter != null)
        {
            _pointerData.clickTime = Time.time;
            ExecuteEvents.ExecuteHierarchy(_pointerData.pointerEnter, _pointerData, ExecuteEvents.pointerClickHandler);
        }
    }
}
