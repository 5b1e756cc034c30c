using System.Collections;

/// <summary>
/// One logged event: its fields by name and its message type.
/// </summary>
public abstract class LogMessage
{
    protected Hashtable message = new Hashtable();

    public abstract string MessageType { get; }

    /// <summary>
    /// The fields as the log collection host receives them, with the message type.
    /// </summary>
    public Hashtable ToTable()
    {
        Hashtable table = new Hashtable(message);
        table["messageType"] = MessageType;
        return table;
    }
}
