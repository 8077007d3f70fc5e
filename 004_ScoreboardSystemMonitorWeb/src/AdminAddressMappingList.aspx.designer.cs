namespace Scoreboard.SystemMonitor.Web
{
    public partial class AdminAddressMappingList
    {
        protected global::System.Web.UI.WebControls.GridView GridViewControl;

        protected global::System.Web.UI.WebControls.ObjectDataSource GridViewDataSource;
    }
}
