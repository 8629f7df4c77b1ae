using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    // Use this for initialization
    void Start()
    {
        Sequence s = DOTween.Sequence();
        s.Append(target.DOMoveY(2, 1));
        // Join runs the rotation during the first one-second step, alongside the rise.
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        s.Append(target.DOScaleY(0.2f, 1));
        // Inserted at 0 and lasting the whole sequence so far (2 s), so it runs in parallel with
        // both steps.
        s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());
        s.SetLoops(4, LoopType.Yoyo);
    }
}
