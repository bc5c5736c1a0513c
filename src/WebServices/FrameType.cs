namespace BraraVia.WebServices
{
    /// <summary>
    /// The WebSocket opcodes the handler reads and writes.
    /// </summary>
    public enum FrameType : byte
    {
        Text = 1,
        Binary = 2,
        Close = 8,
        Ping = 9
    }
}
