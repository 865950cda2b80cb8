namespace DMS.PublicDocument
{
    public partial class FilePowerDistribute
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.Hidden hidFieldName;
        protected global::Ext.Net.Hidden hidPowerLevel;
        protected global::Ext.Net.Hidden hidDocumentID;
        protected global::Ext.Net.Hidden hidFieldValue;
        protected global::Ext.Net.Hidden hidFieldText;
        protected global::Ext.Net.Panel pnlUserPower;
        protected global::Ext.Net.DropDownField ddfSeeFileNameUser;
        protected global::Ext.Net.DropDownField ddfScanUser;
        protected global::Ext.Net.DropDownField ddfDownloadUser;
        protected global::Ext.Net.DropDownField ddfAdminUser;
        protected global::Ext.Net.Panel pnlRolePower;
        protected global::Ext.Net.DropDownField ddfSeeFileNameRole;
        protected global::Ext.Net.DropDownField ddfScanRole;
        protected global::Ext.Net.DropDownField ddfDownloadRole;
        protected global::Ext.Net.DropDownField ddfAdminRole;
        protected global::Ext.Net.Window winRole;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.TreePanel RoleTree;
        protected global::Ext.Net.Button Button1;
        protected global::Ext.Net.Button Button2;
        protected global::Ext.Net.Window winUser;
        protected global::Ext.Net.GridPanel gpnlUser;
        protected global::Ext.Net.GridView GridView4;
        protected global::Ext.Net.Button Button3;
        protected global::Ext.Net.Button Button4;
    }
}
