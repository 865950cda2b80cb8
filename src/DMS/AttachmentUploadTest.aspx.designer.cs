namespace DMS
{
  public partial class AttachmentUploadTest
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected Ext.Net.Button Button1;
    protected Ext.Net.GridPanel gpnlAttachment;
    protected Ext.Net.Store sreAttachment;
    protected Ext.Net.DataSorter SEQ_NO;
    protected Ext.Net.GridView GridView1;
    protected Ext.Net.PagingToolbar PagingToolBar1;
    protected Ext.Net.Window winFileUpload;
    protected Ext.Net.GridPanel UploadGrid;
    protected Ext.Net.MultiUpload MultiUpload1;
  }
}
