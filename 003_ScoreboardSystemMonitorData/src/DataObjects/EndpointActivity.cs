namespace Scoreboard.DataObjects
{
    /// <summary>
    /// A client's heartbeat: the host it reports to and its own address.
    /// </summary>
    public class EndpointActivity
    {
        public string HostAddress { get; set; }
        public string ClientAddress { get; set; }
    }
}
