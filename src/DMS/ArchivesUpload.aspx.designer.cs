namespace DMS
{
  public partial class ArchivesUpload
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
