using UnityEngine;

/// <summary>
/// Both hooks are empty here, so pooled subclasses override them to add their own behaviour.
/// </summary>
public class ObjectPoolItem : MonoBehaviour
{
    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Initialize()
    {

    }

    /// <summary>
    /// 回收到对象池
    /// </summary>
    public virtual void BackToPool()
    {

    }

}
