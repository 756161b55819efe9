namespace PRINETOR.Print.Model
{
    /// <summary>
    /// The states that the agent's live link to the print server passes through.
    /// </summary>
    public enum ConnectionStateEnum
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Reconnecting = 3
    }
}
