namespace Scoreboard.DataObjects
{
    /// <summary>
    /// A client's status: whole minutes since its last heartbeat and the status they give.
    /// </summary>
    public class SystemClientActivityStatus
    {
        public string HostAddress { get; set; }
        public string ClientAddress { get; set; }
        public int TimeElapsed { get; set; }
        public string Status { get; set; }
    }
}
