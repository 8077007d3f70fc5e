/*
 * Calls the endpoint audit web service over basic HTTP, writing two heartbeats and reading them
 * back as Normal from the status list.
 */
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Scoreboard.DataObjects;
using Scoreboard.SystemMonitor.WebService;
using Xunit;

namespace Scoreboard.SystemMonitor.Tests
{
    public class WebServiceTests
    {
        [Fact]
        public void HeartbeatsSentToTheServiceComeBackInTheStatusList()
        {
            Hosts.Reset();
            var factory = new ChannelFactory<IEndpointAuditService>(new BasicHttpBinding(),
                new EndpointAddress("http://127.0.0.1:8081/EndpointAuditService.svc"));
            IEndpointAuditService service = factory.CreateChannel();

            service.WriteEndpointActivity(new EndpointActivity { HostAddress = "board-1", ClientAddress = "10.0.0.1" });
            service.WriteEndpointActivity(new EndpointActivity { HostAddress = "board-1", ClientAddress = "10.0.0.2" });

            // The writes are one-way: the service may still be storing them when the calls return.
            string[] statuses = null;
            // Tries up to 50 times; the Sleep in the iterator waits 100 ms after each try that
            // still finds fewer than two entries.
            for (int i = 0; i < 50 && (statuses == null || statuses.Length < 2); i++, Thread.Sleep(100))
            {
                statuses = service.GetStatusList().Select(s => s.HostAddress + " " + s.ClientAddress + " " + s.Status).OrderBy(s => s).ToArray();
            }
            Assert.Equal(new[] { "board-1 10.0.0.1 Normal", "board-1 10.0.0.2 Normal" }, statuses);
            factory.Close();
        }
    }
}
