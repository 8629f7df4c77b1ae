using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.Profiling;

/// <summary>
/// No access modifier, so this empty class is internal to its assembly.
/// </summary>
class bg
{
}
