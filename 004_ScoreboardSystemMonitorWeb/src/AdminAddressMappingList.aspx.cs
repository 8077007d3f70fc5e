/*
 * Code-behind for the address mapping list page; the load handler is empty, so the page has no
 * load-time server logic.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Scoreboard.SystemMonitor.Web
{
    public partial class AdminAddressMappingList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

      
    }
}
