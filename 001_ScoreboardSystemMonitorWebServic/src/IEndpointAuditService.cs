/*
 * Declares the WCF contract clients use to report activity and read back connectivity status.
 */
namespace Scoreboard.SystemMonitor.WebService
{
    using Scoreboard.DataObjects;
    using System.Collections.Generic;
    using System.ServiceModel;

    [ServiceContract(Namespace = "http://www.vendor.example/scoreboard")]
    public interface IEndpointAuditService
    {
        /// <summary>
        /// One-way, so callers receive no reply or service fault.
        /// </summary>
        [OperationContract(IsOneWay=true)]
        void WriteEndpointActivity(EndpointActivity heartbeat);

        [OperationContract]
        List<SystemClientActivityStatus> GetStatusList();
    }
}
