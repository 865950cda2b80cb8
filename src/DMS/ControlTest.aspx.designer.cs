namespace DMS
{
  public partial class ControlTest
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected DMS.UserControls.wcAttachmentUploader wcAttachmentUploader;
    protected Ext.Net.GridPanel gpnlAttachment;
    protected Ext.Net.Store sreAttachment;
    protected Ext.Net.DataSorter SEQ_NO;
    protected Ext.Net.GridView GridView1;
    protected Ext.Net.PagingToolbar PagingToolBar1;
  }
}
