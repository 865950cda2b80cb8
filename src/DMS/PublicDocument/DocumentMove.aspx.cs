/*
 * Serves the move dialog for one public document. The first, non-Ajax load requires an existing
 * document and a highest power of 30 on it, then lists the user's power-filtered folders in the
 * tree. Save is a direct event that carries the chosen targetFolder. It checks managing power on
 * the source and write power on the target, and only then calls DocumentHelper.MoveFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using PELTARO.MES.Site;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Component.Tools.DotNetUI;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Bussiness;

namespace DMS.PublicDocument
{
    public class DocumentMove : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager MainResourceMgr;
        protected Ext.Net.Hidden hidDocumentID;
        protected Ext.Net.Hidden hidTargetDocumentID;
        protected Ext.Net.TreePanel treeNodeTree;
        protected Ext.Net.Button btnSave;
        protected Ext.Net.Button btnClose;

        bllPublicDocument _bllPublicDocument = new bllPublicDocument();
        /// <summary>
        /// Formatted login ID, used for every power lookup both at load and in Save.
        /// </summary>
        private string currentUser = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);

        protected void Page_Load(object sender, EventArgs e)
        {
            
            const int OPERATION_POWER = 30;

            if (!X.IsAjaxRequest)
            {
                
                // Stored in a hidden field because Save runs on a later request and reads the
                // source ID back from it.
                this.hidDocumentID.Text = Request["DocumentID"];

                DMS_PUBLIC_DOCUMENT doc = _bllPublicDocument.GetOne(hidDocumentID.Text);
                // Response.Redirect ends the response, so a missing record or one with DELETE_FLAG
                // 0 never reaches the power check.
                if (doc == null || doc.DELETE_FLAG == 0)
                {
                    Response.Redirect("NoDocumentAlert.aspx");
                }

                List<DMS_POWER> listPower = _bllPublicDocument.GetUserAllPowersOfDocument(hidDocumentID.Text, currentUser);
                // An empty power list gives a null Max, which is redirected like a level below 30;
                // ADMIN is redirected whatever its power.
                decimal? power = listPower.Max(d => d.POWER_LEVEL);
                if (currentUser.Equals("ADMIN") || power == null || power < OPERATION_POWER)
                {
                    Response.Redirect("NoPowerAlert.aspx");
                }

                DMS_PUBLIC_DOCUMENT root = _bllPublicDocument.GetOne("DMSROOT");
                DataTable dt = _bllPublicDocument.GetFolderTableWithPower(currentUser);
                DocumentHelper.InitCatalog(root.OBJECT_ID, root.OBJECT_NAME, dt, this.treeNodeTree.Root);
                
            }
        }

        protected void Save(object sender, DirectEventArgs e)
        {
            const int WRITE_POWER = 10;
            
            string toTargetFolder = e.ExtraParams["targetFolder"];
            decimal? sourcePower = _bllPublicDocument.GetUserAllPowersOfDocument(this.hidDocumentID.Text, currentUser).Max(d => d.POWER_LEVEL);
            // Source power is read again on this separate request and must reach the PowerLevel.管理
            // value; otherwise the method stops after the alert.
            if (currentUser.Equals("ADMIN") || sourcePower == null || sourcePower < (int)DMS.EnumData.PowerLevel.管理)
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>您没有管理权限！</font>");
                return;
            }
            List<DMS_POWER> listPower = _bllPublicDocument.GetUserAllPowersOfDocument(toTargetFolder, currentUser);
            decimal? power = listPower.Max(d => d.POWER_LEVEL);
            // A highest target level of 10 or more allows the move, e.g. 20 passes and 5 fails;
            // MoveFile's bool result chooses the alert.
            if (power == null || power < WRITE_POWER)
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>您没有目标文件夹的写入权限！</font>");
            }
            else
            {
                if (DocumentHelper.MoveFile(this.hidDocumentID.Text, toTargetFolder, currentUser))
                {
                    ShowMsgHelper.ShowMessageBoxAlert("成功", "<font color='green'>文件移动成功！</font>");
                }
                else
                {
                    ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>文件移动失败！</font>");
                }
            }
        }
    }
}
