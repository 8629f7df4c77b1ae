/*
 * Sets up DOTween, then starts two endless yoyo tweens that each move a cube by (-2, 2, 0)
 * relative to its position over one second.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // Same motion as cubeA, built from getter and setter lambdas instead of the shortcut
        // method.
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
               .SetRelative()
               .SetLoops(-1, LoopType.Yoyo);
    }
}
