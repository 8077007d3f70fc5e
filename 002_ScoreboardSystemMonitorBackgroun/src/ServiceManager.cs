/*
 * Windows service entry that builds a NetworkStatusWatcher from settings when the service starts.
 * It stops and disposes the watcher when the service stops.
 */
using System.ServiceProcess;

using Scoreboard.SystemMonitor.BackgroundService.Properties;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    public sealed partial class ServiceManager : ServiceBase
    {
        private NetworkStatusWatcher watcher = null;

        public ServiceManager()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            Settings cfg = Settings.Default;

            // OnStop sets watcher to null, so each start after a stop builds a fresh watcher. This
            // matters because a stopped watcher cannot be started again.
            if (watcher == null)
            {
                watcher = new NetworkStatusWatcher(
                    cfg.MinutesIntervalBetweenLoop, cfg.SmtpServer, cfg.SmtpAuthenticationEnabled, cfg.SmtpServerUser, cfg.SmtpServerPwd,
                    cfg.EmailFrom, cfg.EmailFromDisplay);
            }
            watcher.Start();
        }

        protected override void OnStop()
        {
            if (watcher != null)
            {
                watcher.Stop();
                // Stop has already set the watcher's thread to null, so Dispose does no further
                // work.
                watcher.Dispose();
                watcher = null;
            }
        }
    }
}
