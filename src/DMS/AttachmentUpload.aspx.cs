/*
 * On each load, copies type and objectId from the request into public fields; each is null when
 * its key is absent.
 */
using System;
using System.Web;
using System.Web.UI;

namespace DMS
{
  public partial class AttachmentUpload : System.Web.UI.Page
  {
    public string type = "";
    public string objectId = "";

    protected void Page_Load(object sender, EventArgs e)
    {
      type = Request["type"];
      objectId = Request["objectId"];
    }
  }
}
