/*
 * Tests the data layer against the database behind Hosts, each test starting from Hosts.Reset.
 * Subscriptions are saved, replaced, listed and deleted through DataAccessUtility, network status
 * is checked at the minute thresholds, ClientActivities stores heartbeats, and a failing procedure
 * call must surface as a SqlException.
 */
using System.Data.SqlClient;
using System.Linq;
using Scoreboard.BusinessRules;
using Scoreboard.SystemMonitor.Data;
using Xunit;

namespace Scoreboard.SystemMonitor.Tests
{
    public class DataTests
    {
        public DataTests()
        {
            Hosts.Reset();
        }

        static SystemStatusSubscription Subscription(string user, string client, string notes)
        {
            return new SystemStatusSubscription { UserName = user, HostAddress = "board-1", ClientAddress = client, Notes = notes };
        }

        [Fact]
        public void SubscriptionsAreSavedReplacedListedAndDeleted()
        {
            DataAccessUtility.SaveStatusSubscription(Subscription("ann", "10.0.0.1", "gym"));
            DataAccessUtility.SaveStatusSubscription(Subscription("ann", "10.0.0.2", null));
            DataAccessUtility.SaveStatusSubscription(Subscription("ann", "10.0.0.1", "hall"));

            var list = DataAccessUtility.GetStatusSubscriptionList();
            Assert.Equal(new[] { "10.0.0.1 hall", "10.0.0.2 " }, list.Select(s => s.ClientAddress + " " + s.Notes));
            Assert.Equal("ann", list[0].UserName);

            // Delete gives true when a row went and false when nothing matched, as the repeat
            // shows.
            Assert.True(DataAccessUtility.DeleteStatusSubscription(Subscription("ann", "10.0.0.1", null)));
            Assert.False(DataAccessUtility.DeleteStatusSubscription(Subscription("ann", "10.0.0.1", null)));
            Assert.Equal("10.0.0.2", DataAccessUtility.GetStatusSubscriptionList().Single().ClientAddress);
        }

        [Fact]
        public void NetworkStatusJoinsUsersAndGivesStatusByMinutesSinceHeartbeat()
        {
            Hosts.Sql("INSERT INTO tblSystemUsers VALUES ('ann', 'Ann', 'Lee', 'ann@example.com')");
            // Minutes on both sides of each threshold: 4 is Normal, 5 and 14 are Alarm, 15 is
            // Critical.
            foreach (int minutes in new[] { 4, 5, 14, 15 })
            {
                Hosts.Heartbeat("board-1", "client-" + minutes, minutes);
                DataAccessUtility.SaveStatusSubscription(Subscription("ann", "client-" + minutes, "n" + minutes));
            }

            var list = DataAccessUtility.GetNetworkStatusList().OrderBy(s => s.TimeElapsed).ToList();

            Assert.Equal(new[] { "4 Normal", "5 Alarm", "14 Alarm", "15 Critical" }, list.Select(s => s.TimeElapsed + " " + s.Status));
            Assert.All(list, s => Assert.Equal("ann@example.com Ann Lee board-1", s.Email + " " + s.FirstName + " " + s.Lastname + " " + s.HostAddress));
            Assert.Equal("n4", list[0].Notes);
        }

        [Fact]
        public void ClientActivitiesStoresHeartbeatsAndIgnoresNull()
        {
            Hosts.Heartbeat("board-1", "10.0.0.1", 0);
            Hosts.Heartbeat("board-1", "10.0.0.2", 0);
            // A null activity must not throw and must add nothing, so the list keeps only the two
            // clients above.
            ClientActivities.WriteClientActivity(null);

            var list = ClientActivities.GetClientConnectivityStatusList().OrderBy(s => s.ClientAddress);

            Assert.Equal(new[] { "board-1 10.0.0.1 0 Normal", "board-1 10.0.0.2 0 Normal" },
                list.Select(s => s.HostAddress + " " + s.ClientAddress + " " + s.TimeElapsed + " " + s.Status));
        }

        [Fact]
        public void SqlErrorReachesTheCallerAsSqlException()
        {
            // A null UserName is not sent, and the procedure has no default for it.
            Assert.Throws<SqlException>(() => DataAccessUtility.SaveStatusSubscription(Subscription(null, "10.0.0.1", null)));
        }
    }
}
