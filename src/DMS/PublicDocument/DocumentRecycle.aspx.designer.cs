namespace DMS.PublicDocument
{
    public partial class DocumentRecycle
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.GridPanel gpnlDocument;
        protected global::Ext.Net.Store sreDocument;
        protected global::Ext.Net.GridView GridView1;
        protected global::Ext.Net.PagingToolbar PagingToolBar1;
    }
}
