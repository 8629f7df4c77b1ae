/*
 * Holds one item's Data and GlobalIndex and, while Texture is set, animates a _Scale float on its
 * material toward AnimationToScale on focus and back to 1 when focus is lost. Focus changes only
 * raise a flag. Update then steps the scale each frame until it reaches its bound and clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageItem : OperatableItem
{

    public Image Texture;
    public Image Mask;

    protected float AnimationTime = 0.25f;
    protected float AnimationToOffset = 100.0f;

    /// <summary>
    /// 播放缩放动画
    /// </summary>
    private bool _playScaleAnimation;

    protected float AnimationToScale = 1.2f;

    private float _scale = 1f;

    public int GlobalIndex { get; private set; }

    public object Data { get; private set; }

    void Awake()
    {
    }

    private void Update()
    {
        if (_playScaleAnimation)
        {
            PlayScaleAnimation();
        }
    }

    void OnDisable()
    {
        ResetUi();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="index"></param>
    public virtual void Initialize(int index)
    {
        GlobalIndex = index;
        // ReSelectable is turned on for every item that is initialised.
        ReSelectable = true;
    }

    public virtual void SetData(object data)
    {
        Data = data;
    }

    /// <summary>
    /// 设置选中状态显示
    /// </summary>
    public virtual void SetSelectedStatus()
    {
        Selected = true;
        UpdateSelectedSprite();
    }

    public virtual void ClearData()
    {
        Data = null;
    }


    public override void GotFocus()
    {
        base.GotFocus();

        if (Texture)
        {
            _playScaleAnimation = true;
        }
    }

    public override void LostFocus()
    {
        base.LostFocus();
        // The flag is also raised when focus is lost, so the shrinking half of PlayScaleAnimation
        // runs. Without a Texture no animation runs.
        _playScaleAnimation = Texture != null;
    }


    public void ShowMask(bool show)
    {
        Mask.enabled = show;
    }

    private void ResetUi()
    {
    }
    private void PlayScaleAnimation()
    {
        if (Focused)
        {
            // to scale big
            if (_scale < AnimationToScale)
            {
                // With the default AnimationTime of 0.25 the rate is deltaTime × 1, one unit per
                // second, so growing from 1 to 1.2 takes about 0.2 seconds before the value is
                // clamped.
                _scale += Time.deltaTime * AnimationTime * 4;
            }
            if (_scale > AnimationToScale)
            {
                _scale = AnimationToScale;
                _playScaleAnimation = false;
            }
            Texture.material.SetFloat("_Scale", _scale);
        }
        else
        {
            // to scale small

            if (_scale > 1f)
            {
                _scale -= Time.deltaTime * AnimationTime * 4;
            }

            if (_scale < 1f)
            {
                _scale = 1f;
                _playScaleAnimation = false;
            }
            
            Texture.material.SetFloat("_Scale", _scale);
        }
    }
}
