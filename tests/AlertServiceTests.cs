/*
 * Tests the e-mail alert path: heartbeats and subscriptions are stored through DataAccessUtility,
 * a NetworkStatusWatcher or the ServiceManager is started, and the mails in Hosts.Mails and the
 * lines in Hosts.EventLog are checked. Each test starts from Hosts.Reset, and the constructor sets
 * the shared Settings.Default before any watcher is built from it. The watcher works on its own
 * thread, so tests poll or sleep before asserting. Mailer and MailerSentBox are also tested
 * directly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Scoreboard.SystemMonitor.BackgroundService;
using Scoreboard.SystemMonitor.BackgroundService.Properties;
using Scoreboard.SystemMonitor.Data;
using Xunit;

namespace Scoreboard.SystemMonitor.Tests
{
    public class AlertServiceTests
    {
        public AlertServiceTests()
        {
            // Settings.Default is one shared object, so these values are set again for every test
            // rather than relied on from an earlier one.
            Hosts.Reset();
            Settings cfg = Settings.Default;
            cfg.EnableEmailAlert = true;
            cfg.SmtpServer = "localhost";
            // A zero interval lets the watcher run pass after pass with no wait, so a test sees
            // several passes within a second.
            cfg.MinutesIntervalBetweenLoop = 0;
        }

        /// <summary>
        /// The heartbeat is dated minutesAgo back; by the thresholds DataTests checks, 0 gives
        /// Normal, 6 gives Alarm and 20 gives Critical.
        /// </summary>
        static void Subscribe(string user, string client, int minutesAgo)
        {
            Hosts.Heartbeat("board-1", client, minutesAgo);
            DataAccessUtility.SaveStatusSubscription(new SystemStatusSubscription { UserName = user, HostAddress = "board-1", ClientAddress = client });
        }

        static NetworkStatusWatcher NewWatcher()
        {
            Settings cfg = Settings.Default;
            return new NetworkStatusWatcher(
                cfg.MinutesIntervalBetweenLoop, cfg.SmtpServer, cfg.SmtpAuthenticationEnabled, cfg.SmtpServerUser, cfg.SmtpServerPwd,
                cfg.EmailFrom, cfg.EmailFromDisplay);
        }

        /// <summary>
        /// Polls at most 100 times, 100 ms apart, so about 10 seconds, and returns whatever has
        /// arrived even if fewer than count; the caller asserts the number.
        /// </summary>
        static string[] WaitForMails(int count)
        {
            for (int i = 0; i < 100 && Hosts.Mails().Length < count; i++)
            {
                Thread.Sleep(100);
            }
            return Hosts.Mails();
        }

        [Fact]
        public void WatcherMailsSubscribersWithEmailAboutAlarmAndCriticalClientsOnce()
        {
            // Bob has no e-mail address, and Ann's normal client is not in alarm, so exactly two
            // mails are expected, both to Ann.
            Hosts.Sql("INSERT INTO tblSystemUsers VALUES ('ann', 'Ann', 'Lee', 'ann@example.com'), ('bob', 'Bob', 'Ray', NULL)");
            Subscribe("ann", "alarm-client", 6);
            Subscribe("ann", "critical-client", 20);
            Subscribe("ann", "normal-client", 0);
            Subscribe("bob", "alarm-client", 6);

            using (var watcher = NewWatcher())
            {
                watcher.Start();
                WaitForMails(2);
                // Further passes find the same clients and must not mail them again.
                Thread.Sleep(1000);
            }

            // OrderBy on a bool puts false first, so the alarm-client mail sorts before the
            // critical-client one.
            string[] mails = Hosts.Mails().OrderBy(m => m.Contains("critical-client")).ToArray();
            Assert.Equal(2, mails.Length);
            Assert.All(mails, m => Assert.Contains("To: \"Ann Lee\" <ann@example.com>", m));
            Assert.All(mails, m => Assert.Contains("Subject: " + Settings.Default.EmailAlertSubject, m));
            Assert.Contains("Host board-1 is not receiving status updates from alarm-client", mails[0]);
            Assert.Contains("Host board-1 is not receiving status updates from critical-client", mails[1]);
        }

        [Fact]
        public void ServiceManagerStartsAndStopsTheWatcher()
        {
            Hosts.Sql("INSERT INTO tblSystemUsers VALUES ('ann', 'Ann', 'Lee', 'ann@example.com')");
            Subscribe("ann", "alarm-client", 6);
            // OnStart and OnStop are protected, so they are called by reflection; invoking the
            // base method still runs ServiceManager's override.
            MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic);

            using (var service = new ServiceManager())
            {
                onStart.Invoke(service, new object[] { new string[0] });
                Assert.Single(WaitForMails(1));
                onStop.Invoke(service, null);
            }

            // A stopped watcher mails nobody about a new alarm.
            Subscribe("ann", "late-client", 6);
            // With a zero loop interval, a running watcher would mail about late-client within
            // this wait, so a single mail shows it stopped.
            Thread.Sleep(500);
            Assert.Single(Hosts.Mails());
        }

        [Fact]
        public void WatcherGoesOnAfterAnUnparsableAddress()
        {
            // Amy's address cannot be parsed, so the first pass hits a FormatException that must
            // be logged without ending the worker.
            Hosts.Sql("INSERT INTO tblSystemUsers VALUES ('amy', 'Amy', 'Fox', 'amy at example'), ('ann', 'Ann', 'Lee', 'ann@example.com')");
            Subscribe("amy", "alarm-client", 6);

            using (var watcher = NewWatcher())
            {
                watcher.Start();
                Thread.Sleep(500);
                // A later pass still mails the next subscriber.
                Subscribe("ann", "alarm-client", 6);
                Assert.Single(WaitForMails(1));
            }

            Assert.Contains("Caught FormatException in Worker Thread Handler", Hosts.EventLog());
        }

        [Fact]
        public void MailerLogsAnSmtpFailureWithoutThrowing()
        {
            // Nothing listens on 127.0.0.2:25; the SMTP server here is bound to 127.0.0.1.
            var mailer = new Mailer("support@example.com", "Support", "127.0.0.2", false, null, null);

            // The call must return normally; the failure shows only in the event log.
            mailer.SendMessage("ann@example.com", "Ann Lee", "subject", "content");

            Assert.Contains("Caught SmtpException in Mailer.SendMail", Hosts.EventLog());
        }

        [Fact]
        public void SentBoxMatchesRecipientAndComputerWhateverTheSubject()
        {
            var box = new MailerSentBox();
            box.Insert(new MailerSentBox.AlarmMailInfo { Recipient = "ann@example.com", Computer = "c1", Subject = "Alarm" }, false);
            box.Insert(new MailerSentBox.AlarmMailInfo { Recipient = "ann@example.com", Computer = "c1", Subject = "Other" }, false);

            // Both inserts share recipient and computer, so the box holds one entry and matches
            // any subject for that pair.
            Assert.Equal(1, box.Count);
            Assert.True(box.Contains(new MailerSentBox.AlarmMailInfo { Recipient = "ann@example.com", Computer = "c1", Subject = "Critical" }));
            Assert.False(box.Contains(new MailerSentBox.AlarmMailInfo { Recipient = "bob@example.com", Computer = "c1" }));
            Assert.False(box.Contains(new MailerSentBox.AlarmMailInfo { Recipient = "ann@example.com", Computer = "c2" }));

            box.Insert(new MailerSentBox.AlarmMailInfo { Recipient = "bob@example.com", Computer = "c1" }, true);
            // The first entry, Ann's, is backdated 61 minutes, past the 60-minute age given to
            // Purge, so only Bob's fresh entry remains.
            box.box[0].Timestamp = DateTime.Now.AddMinutes(-61);
            box.Purge(TimeSpan.FromMinutes(60));
            Assert.Equal("bob@example.com", box.box.Single().Recipient);

            box.Clear();
            Assert.Equal(0, box.Count);
        }
    }
}
