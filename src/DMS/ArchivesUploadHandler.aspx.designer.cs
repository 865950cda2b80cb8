namespace DMS
{
  public partial class ArchivesUploadHandler
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
