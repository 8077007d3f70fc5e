/*
 * Code-behind for an admin DetailsView form. A first request with no query string opens it in
 * insert mode. A completed insert, update or delete, or a cancel command, redirects to
 * AdminListPage.aspx, resolved from the application root by the ~ prefix.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
namespace Scoreboard.SystemMonitor.Web
{
    public partial class AdminEditPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Checking IsPostBack keeps the form from being forced back into Insert mode on every
            // later round trip.
            if (!IsPostBack && Request.QueryString.Count == 0)
            {
                DetailsViewControl.ChangeMode(DetailsViewMode.Insert);
            }
        }
        protected void DetailsViewControl_ItemDeleted(object sender, DetailsViewDeletedEventArgs e)
        {
            Response.Redirect("~/AdminListPage.aspx");
        }

        protected void DetailsViewControl_ItemInserted(object sender, DetailsViewInsertedEventArgs e)
        {
            Response.Redirect("~/AdminListPage.aspx");
        }

        protected void DetailsViewControl_ItemUpdated(object sender, DetailsViewUpdatedEventArgs e)
        {
            Response.Redirect("~/AdminListPage.aspx");
        }

        protected void DetailsViewControl_ItemCommand(object sender, DetailsViewCommandEventArgs e)
        {
            // The case-insensitive comparison makes Cancel and cancel behave alike.
            if (e.CommandName.Equals("cancel", StringComparison.CurrentCultureIgnoreCase))
            {
                Response.Redirect("~/AdminListPage.aspx");
            }
        }
    }
}
