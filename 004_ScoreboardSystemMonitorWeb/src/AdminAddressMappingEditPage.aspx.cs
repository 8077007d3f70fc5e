/*
 * Code-behind for a DetailsView form that creates or edits an address mapping. A first request
 * without a query string opens the form in insert mode; otherwise it keeps its default mode. A
 * finished insert or a cancel command redirects to AdminAddressMappingList.aspx. Update and delete
 * have empty handlers, so the user stays on this page after them.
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
    public partial class AdminAddressMappingEditPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The IsPostBack check keeps later round trips from forcing the form back into Insert
            // mode, which would discard an edit in progress.
            if (!IsPostBack && Request.QueryString.Count == 0)
            {
                DetailsViewControl.ChangeMode(DetailsViewMode.Insert);
            }
        }

        protected void DetailsViewControl_ItemInserted(object sender, DetailsViewInsertedEventArgs e)
        {
            Response.Redirect("AdminAddressMappingList.aspx");
        }

        protected void DetailsViewControl_ItemDeleted(object sender, DetailsViewDeletedEventArgs e)
        {
        }

        protected void DetailsViewControl_ItemUpdated(object sender, DetailsViewUpdatedEventArgs e)
        {
        }

        protected void DetailsViewControl_ItemCommand(object sender, DetailsViewCommandEventArgs e)
        {
            // The command name is compared ignoring case, so both Cancel and cancel return to the
            // list.
            if (e.CommandName.Equals("cancel", StringComparison.CurrentCultureIgnoreCase))
            {
                Response.Redirect("AdminAddressMappingList.aspx");
            }
        }

		protected void DropDownListDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
		{
            
		}

        protected void DetailsViewControl_ItemDeleting(object sender, DetailsViewDeleteEventArgs e)
        {
        }

        protected void DetailsViewControl_ItemUpdating(object sender, DetailsViewUpdateEventArgs e)
        {
        }
    }
}
