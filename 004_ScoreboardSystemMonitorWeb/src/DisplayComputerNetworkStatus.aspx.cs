/*
 * Shows status rows in a grid that the browser reloads every 30 seconds, and labels each load with
 * the current server time. As each data row binds, the text colour of its sixth cell is set from
 * the row's Status value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;

namespace Scoreboard.SystemMonitor.Web
{
    public partial class DisplayComputerNetworkStatus : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //Adding meta refresh tag in page header
            HtmlMeta meta = new HtmlMeta();
            // An http-equiv refresh tag with content 30 makes the browser request the page again
            // after 30 seconds. It is added on every load, including postbacks.
            meta.Attributes.Add("http-equiv", "refresh");
            meta.Attributes.Add("content", "30");
            this.Header.Controls.Add(meta);

            //showing refresh time
            RefreshLabel.Text = "Refresh Time: " + System.DateTime.Now.ToString("G");
        }

        protected void GridViewControl_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cast requires the grid's items to be DataRowView objects; any other item
                // type throws here.
                DataRow row = ((DataRowView)e.Row.DataItem).Row;


                // ToLower makes the match case-insensitive. A Status outside the three cases, or a
                // null one, which converts to an empty string, keeps the default colour.
                switch (Convert.ToString(row["Status"]).ToLower())
                {
                    case "normal":
                        {
                            e.Row.Cells[5].ForeColor = Color.Green;
                            break;
                        }

                    case "alarm":
                        {
                            e.Row.Cells[5].ForeColor = Color.OrangeRed;
                            break;
                        }

                    case "critical":
                        {
                            e.Row.Cells[5].ForeColor = Color.Red;
                            break;
                        }
                }
            }
        }
    }
}
