/*
 * Eight term kinds, Text through Object, implicitly numbered zero to seven.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum eTermType
    {
        Text, Font, Texture, AudioClip, GameObject, Sprite, Material, Object
    }
}
