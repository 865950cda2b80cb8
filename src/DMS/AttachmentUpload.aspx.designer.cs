namespace DMS
{
  public partial class AttachmentUpload
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
