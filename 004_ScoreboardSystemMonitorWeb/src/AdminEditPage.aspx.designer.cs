namespace Scoreboard.SystemMonitor.Web
{
    public partial class AdminEditPage
    {
        protected global::System.Web.UI.WebControls.DetailsView DetailsViewControl;

        protected global::System.Web.UI.WebControls.ObjectDataSource DetailsViewDataSource;
    }
}
