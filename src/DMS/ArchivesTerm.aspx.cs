/*
 * On each load, copies the objectId query-string value into the hidObjectID field; the value is
 * null when the key is absent.
 */
using System;
using System.Web;
using System.Web.UI;

namespace DMS
{
  public partial class ArchivesTerm : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      hidObjectID.Text = Request.QueryString["objectId"];
    }
  }
}
