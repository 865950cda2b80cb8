/*
 * On each load, copies objectId, version, isDefault and typeid from any request collection into
 * public fields, which become null when a key is absent.
 */
using System;
using System.Web;
using System.Web.UI;

namespace DMS
{
  public partial class ArchivesUpload : System.Web.UI.Page
  {
    public string type = "";
    public string objectId = "";
    public string version = "";
    public string isDefault = "";
    public string typeid = "";

    protected void Page_Load(object sender, EventArgs e)
    {
      objectId = Request["objectId"];
      version = Request["version"];
      isDefault = Request["isDefault"];
      typeid = Request["typeid"];
    }
  }
}
