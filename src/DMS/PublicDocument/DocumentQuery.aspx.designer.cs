namespace DMS.PublicDocument
{
    public partial class DocumentQuery
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.FormPanel fpnlFilter;
        protected global::Ext.Net.TextField tfdFileName;
        protected global::Ext.Net.TextField tfdTopic;
        protected global::Ext.Net.TextField tfdSummary;
        protected global::Ext.Net.TextField tfdLastName;
        protected global::Ext.Net.TextField tfdCreateUser;
        protected global::Ext.Net.GridPanel gpnlDocument;
        protected global::Ext.Net.Store sreDocument;
        protected global::Ext.Net.GridView GridView1;
        protected global::Ext.Net.PagingToolbar PagingToolBar1;
        protected global::Ext.Net.Window Detail;
        protected global::Ext.Net.FormPanel fpnlDetail;
        protected global::Ext.Net.TextField A1;
        protected global::Ext.Net.TextField A2;
        protected global::Ext.Net.TextField A3;
        protected global::Ext.Net.TextField A4;
        protected global::Ext.Net.TextField A5;
        protected global::Ext.Net.TextField A6;
        protected global::Ext.Net.TextField A7;
        protected global::Ext.Net.TextField A8;
        protected global::Ext.Net.TextField A9;
        protected global::Ext.Net.TextField A10;
        protected global::Ext.Net.TextField A11;
        protected global::Ext.Net.TextField A12;
        protected global::Ext.Net.TextField A13;
        protected global::Ext.Net.TextField A14;
        protected global::Ext.Net.TextField A15;
        protected global::Ext.Net.TextField A16;
        protected global::Ext.Net.TextField A17;
        protected global::Ext.Net.TextField B1;
        protected global::Ext.Net.TextField B2;
        protected global::Ext.Net.TextField B3;
        protected global::Ext.Net.TextField B4;
        protected global::Ext.Net.TextField B5;
        protected global::Ext.Net.TextField B6;
        protected global::Ext.Net.TextField B7;
        protected global::Ext.Net.TextField B8;
        protected global::Ext.Net.TextField B9;
        protected global::Ext.Net.TextField B10;
        protected global::Ext.Net.TextField B11;
        protected global::Ext.Net.TextField C1;
        protected global::Ext.Net.TextField C2;
        protected global::Ext.Net.TextField C3;
        protected global::Ext.Net.TextField C4;
        protected global::Ext.Net.TextField C5;
        protected global::Ext.Net.TextField C6;
        protected global::Ext.Net.TextField C7;
    }
}
