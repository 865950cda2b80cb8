namespace DMS
{
  public partial class ArchivesTerm
  {
    protected Ext.Net.Hidden hidObjectID;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected Ext.Net.ResourceManager MainResourceMgr;
    protected Ext.Net.FormPanel fpnl;
    protected Ext.Net.ComboBox cbxTypeid;
    protected Ext.Net.TextField txtVersion;
    protected Ext.Net.ComboBox cbxIsDefault;
    protected Ext.Net.Button btnSave;
    protected Ext.Net.Button btnCancle;
  }
}
