namespace Scoreboard.SystemMonitor.Web
{
    public partial class DisplayComputerNetworkStatus
    {
        protected global::System.Web.UI.WebControls.DropDownList FilterDropDown;

        protected global::System.Web.UI.WebControls.GridView GridViewControl;

        protected global::System.Web.UI.WebControls.Label RefreshLabel;

        protected global::System.Web.UI.WebControls.ObjectDataSource GridViewDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource DropDownDataSource;
    }
}
