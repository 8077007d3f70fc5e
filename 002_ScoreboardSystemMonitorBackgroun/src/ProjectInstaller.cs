/*
 * Marked with RunInstaller(true) so install tools find it; InitializeComponent registers the
 * service and its LocalSystem account.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
