/*
 * Implements the audit service contract by passing each call straight to static ClientActivities
 * methods, keeping no state itself.
 */
namespace Scoreboard.SystemMonitor.WebService
{
    using Scoreboard.BusinessRules;
    using Scoreboard.DataObjects;
    public class EndpointAuditService : IEndpointAuditService
    {
        public void WriteEndpointActivity(EndpointActivity heartbeat)
        {
            ClientActivities.WriteClientActivity(heartbeat);
        }

        public System.Collections.Generic.List<SystemClientActivityStatus> GetStatusList()
        {
            // Returns whatever list ClientActivities builds, unchanged.
            return ClientActivities.GetClientConnectivityStatusList();
        }
    }
}
