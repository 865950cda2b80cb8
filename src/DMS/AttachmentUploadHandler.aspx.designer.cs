namespace DMS
{
  public partial class AttachmentUploadHandler
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
