/// <summary>
/// Six input keys: Ok, Back and the four directions, numbered from zero.
/// </summary>
public enum InputKey
{
    Ok,
    Back,
    Left,
    Right,
    Up,
    Down,
}
