/*
 * Runs the monitor in one of two ways. With -debug it builds the watcher from settings on the
 * console and blocks forever. Otherwise it sets the working directory to the executable's folder,
 * reloads settings and hands control to the service host.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Scoreboard.SystemMonitor.BackgroundService.Properties;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Matches only the exact argument "-debug".
            if (args.Contains("-debug"))
            {
                Settings cfg = Settings.Default;

                NetworkStatusWatcher watcher = new NetworkStatusWatcher(
                    cfg.MinutesIntervalBetweenLoop, cfg.SmtpServer, cfg.SmtpAuthenticationEnabled, cfg.SmtpServerUser, cfg.SmtpServerPwd,
                    cfg.EmailFrom, cfg.EmailFromDisplay);

                watcher.Start();

                // The watcher's thread is a background thread, so without this block the process
                // would exit right after Start.
                Thread.Sleep(Timeout.Infinite);
            }
            else
            {
                string executablePath = Assembly.GetExecutingAssembly().Location;
                string workingDirectory = Path.GetDirectoryName(executablePath);
                // A service process does not start in its own folder, so relative paths would
                // otherwise resolve elsewhere.
                Environment.CurrentDirectory = workingDirectory;
                Settings.Default.Reload();

                ServiceBase[] ServicesToRun = new ServiceBase[] { new ServiceManager() };
                // Blocks until the service host stops the service.
                ServiceBase.Run(ServicesToRun);
            }
        }
    }
}
