/*
 * Polls the network status list on a background thread and emails the contact for each host
 * reported as Critical or Alarm. A MailerSentBox keyed on recipient email and client address stops
 * the same alarm from being mailed again until the box's timer purges the entry. The constructor
 * checks settings and builds the mailer and the sent box with auto-purge. It creates the worker
 * thread without starting it. Start launches the thread, and Stop clears keepWorking and drops the
 * thread reference. The loop also writes an alive notice to the event log every 30 minutes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using Scoreboard.SystemMonitor.Data;
using Scoreboard.SystemMonitor.Data.Logging;
using Scoreboard.SystemMonitor.BackgroundService.Properties;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    public sealed class NetworkStatusWatcher : IDisposable
    {
        /// <summary>
        /// Purges run every 30 minutes and remove only entries older than 60 minutes. An entry
        /// exactly 60 minutes old at one purge survives until the next, so suppression lasts
        /// between 60 and about 90 minutes.
        /// </summary>
        private const int SENTBOX_PURGE_INTERVAL_MINUTE = 30;
        private const int SENTBOX_ITEM_RETENTION_MINUTE = 60;
        /// <summary>
        /// 30 minutes: the alive notice is written once this much time has passed since the last
        /// one (or the start).
        /// </summary>
        private const int REPORT_INTERVAL_MSECS = 30 * 60 * 1000;

        /// <summary>
        /// The worker tests this only at the top of each pass. A Stop during a pass or a sleep
        /// takes effect only after the current sleep ends.
        /// </summary>
        private bool keepWorking = true;
        private MailerSentBox sentbox;
        /// <summary>
        /// Set by Start and after each alive notice; the 30-minute check measures from it.
        /// </summary>
        private DateTime lastLoopTime;
        /// <summary>
        /// Sleep between passes in milliseconds, for example 3 minutes gives 180000; a period of 0
        /// runs passes back to back.
        /// </summary>
        private int timerPeriod;
        private Mailer mailer;
        private Thread thread;

        /// <summary>
        /// These values are copied into the Mailer in the constructor, so changing them later does
        /// not affect mail already being sent.
        /// </summary>
        public string SenderEmail { get; set; }
        public string SenderDisplayName { get; set; }
        public string SmtpHostAddress { get; set; }
        public bool SmtpCredential { get; set; }
        public string SmtpUserName { get; set; }
        public string SmtpPassword { get; set; }

        /// <summary>
        /// The smtpSsl flag goes to the Mailer as its authentication switch, so user and password
        /// are required only when it is true.
        /// </summary>
        public NetworkStatusWatcher(int period, string smtpHost, bool smtpSsl, string smtpUser, string smtpPwd, string email, string display)
        {
            WindowsEventLog.Register();

            if (string.IsNullOrEmpty(smtpHost))
            {
                throw new ArgumentNullException("NetworkStatusWatcher constructor received invalid host parameter");
            }

            if (smtpSsl)
            {
                if (string.IsNullOrEmpty(smtpUser))
                {
                    throw new ArgumentNullException("NetworkStatusWatcher constructor received invalid user parameter");
                }

                if (string.IsNullOrEmpty(smtpPwd))
                {
                    throw new ArgumentNullException("NetworkStatusWatcher constructor received invalid pwd display parameter");
                }
            }

            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException("NetworkStatusWatcher constructor received invalid email parameter");
            }

            if (string.IsNullOrEmpty(display))
            {
                throw new ArgumentNullException("NetworkStatusWatcher constructor received invalid email display parameter");
            }

            timerPeriod = 60000 * period;

            SmtpHostAddress = smtpHost;
            SmtpCredential = smtpSsl;
            SmtpUserName = smtpUser;
            SmtpPassword = smtpPwd;

            SenderEmail = email;
            SenderDisplayName = display;

            // A sender email that does not parse makes Mailer throw FormatException, which escapes
            // this constructor.
            mailer = new Mailer(SenderEmail, SenderDisplayName, SmtpHostAddress, SmtpCredential, SmtpUserName, SmtpPassword);

            sentbox = new MailerSentBox();
            // Entries are kept 60 minutes; a repeat alarm is suppressed for about that long.
            sentbox.EnableAutoPurge(SENTBOX_PURGE_INTERVAL_MINUTE, TimeSpan.FromMinutes(SENTBOX_ITEM_RETENTION_MINUTE));

            // Setups a thead which can work in background - listening to logging data, and sending mails
            thread = new Thread(WorkHandler);
            // A background thread does not keep the process alive; the caller must keep the
            // process running.
            thread.IsBackground = true;
        }

        private NetworkStatusWatcher() { }

        /// <summary>
        /// Stop sets thread to null, so calling Start after Stop reaches the warning branch, and a
        /// stopped watcher cannot run again.
        /// </summary>
        public void Start()
        {
            if (thread != null)
            {
                thread.Start();

                lastLoopTime = DateTime.Now;
            }
            else
            {
                WindowsEventLog.WriteEvent("Unable to start because the network status task timer is already running.", EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Does not wait for the worker thread. When this returns, the thread may still be
        /// finishing a pass or sleeping.
        /// </summary>
        public void Stop()
        {
            if (thread != null)
            {
                keepWorking = false;
                thread = null;
                sentbox.DisableAutoPurge();
            }
        }

        private void WorkHandler()
        {
            // EnableEmailAlert is read from this shared instance on every pass, so a change to it
            // takes effect on the next pass.
            Settings cfg = Settings.Default;

            while(keepWorking)
            {
                try
                {
                    if (cfg.EnableEmailAlert == true)
                    {
                        List<NetworkStatusForUser> status = DataAccessUtility.GetNetworkStatusList();

                        foreach (NetworkStatusForUser host in status)
                        {
                            // The comparison is exact and case-sensitive; any other status string
                            // sends nothing.
                            if (host.Status == "Critical" || host.Status == "Alarm")
                            {
                                // This is the To display name, not the address; first name A and
                                // last name B give "A B".
                                string recipient = string.Format("{0} {1}", host.FirstName, host.Lastname);
                                string subject = cfg.EmailAlertSubject;
                                string content = string.Format("Host {0} is not receiving status updates from {1}", host.HostAddress, host.ClientAddress);

                                // A host with no email is skipped and gets no sent box entry.
                                if (string.IsNullOrEmpty(host.Email) == false)
                                {
                                    MailerSentBox.AlarmMailInfo info = new MailerSentBox.AlarmMailInfo();
                                    info.Recipient = host.Email;
                                    info.Subject = subject;
                                    // The dedup key is the email plus the client address, not the
                                    // host address. Two hosts that lose the same client for the
                                    // same contact therefore produce one mail.
                                    info.Computer = host.ClientAddress;

                                    // Check, send, then record: the entry is added even when
                                    // sending failed, since the mailer logs SMTP errors and an
                                    // unparsable address is logged here, so that alarm is not
                                    // retried until purged.
                                    if (sentbox.Contains(info) == false)
                                    {
                                        // Only FormatException is caught here. Any other exception
                                        // goes to the outer catch and skips the Insert, so that
                                        // alarm is tried again on the next pass.
                                        try
                                        {
                                            mailer.SendMessage(host.Email, recipient, subject, content);
                                        }
                                        catch (FormatException ox)
                                        {
                                            string log = string.Format("Caught FormatException in Worker Thread Handler.  Error = {0}", ox.Message);
                                            WindowsEventLog.WriteEvent(log, EventLogEntryType.Error);
                                        }
                                        // No check is needed, because Contains was just tested on
                                        // this thread. Insert stamps the entry with the current
                                        // time, and Purge measures age from that time.
                                        sentbox.Insert(info, true);
                                    }
                                }
                            }
                        }
                    }

                    // lastLoopTime is refreshed only by the alive notice, so one is written every
                    // 30 minutes whatever the loop period.
                    if ((DateTime.Now - lastLoopTime).TotalMilliseconds > REPORT_INTERVAL_MSECS)
                    {
                        ReportAliveStatus();
                        // Resetting here rather than on every pass is what spaces the notices 30
                        // minutes apart.
                        lastLoopTime = DateTime.Now;
                    }
                }
                catch (Exception ox)
                {
                    // Any other exception, such as a database error, ends this pass only; the
                    // next one starts after the usual sleep.
                    string log = string.Format("Caught Exception in Worker Thread Handler.  Error = {0}", ox.Message);
                    // Only the message is logged; the stack trace and inner exceptions are not.
                    WindowsEventLog.WriteEvent(log, EventLogEntryType.Error);
                }

                // The sleep is outside the try, so it also follows a failed pass and keeps retries
                // at the normal period.
                Thread.Sleep(timerPeriod);
            }
        }

        private void ReportAliveStatus()
        {
            WindowsEventLog.WriteEvent("NetworkStatusWatcher is Running", EventLogEntryType.Information);
        }

        /// <summary>
        /// Runs the shared cleanup path with disposing true, then suppresses the finalizer, which
        /// would otherwise run Dispose(false).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The finalizer path passes false and so never touches the thread; Stop also stops the
            // sent box purge timer.
            if (disposing && thread != null)
            {
                Stop();
            }
        }

        ~NetworkStatusWatcher()
        {
            Dispose(false);
        }
    }
}
