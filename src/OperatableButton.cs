/// <summary>
/// A single item used on its own; clicks reach its SelectCallback.
/// </summary>
public class OperatableButton : OperatableItem
{
}
