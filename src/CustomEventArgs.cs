/// <summary>
/// Holds an event's name, optional payload and sync flag; only subclasses can change the name after
/// construction.
/// </summary>
public class CustomEventArgs
{
    public string Name { get; protected set; }
    public object Data { get; set; }
    public bool IsSynced { get; set; }

    /// <summary>
    /// Data stays null here, and IsSynced starts false in both constructors.
    /// </summary>
    public CustomEventArgs(string name)
    {
        Name = name;
    }

    public CustomEventArgs(string name, object data)
    {
        Name = name;
        Data = data;
    }
}
