namespace Scoreboard.SystemMonitor.Web
{
    public partial class AdminAddressMappingEditPage
    {
        protected global::System.Web.UI.WebControls.DetailsView DetailsViewControl;

        protected global::System.Web.UI.WebControls.ObjectDataSource DetailsViewDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource HostDropDownListDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource UserDropDownListDataSource;
    }
}
