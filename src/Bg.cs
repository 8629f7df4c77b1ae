/*
 * Declares bg, a class with no members and no behavior.
 */
using UnityEngine;

class bg
{
}
