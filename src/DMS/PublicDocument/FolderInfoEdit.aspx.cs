/*
 * Lets a user rename a public folder and change its remark. On the first, non-Ajax load, Page_Load
 * reads DocumentID into hdnDocumentID. It sends the user away if the folder is missing or flagged
 * deleted or their highest power on it is below 30, and otherwise fills the form from the stored
 * record. Save checks the power again and copies every other field from the stored record into a
 * new entity, adding the two edited values and modify stamps. It then updates the record and logs
 * the change on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Site;
using PELTARO.MES.Component.Tools.DotNetCode;
using PELTARO.MES.Component.Tools.DotNetUI;

namespace DMS.PublicDocument
{
    public partial class FolderInfoEdit : PageBase
    {
        bllPublicDocument _bllPublicDocument = new bllPublicDocument();

        protected void Page_Load(object sender, EventArgs e)
        {
            // This page has no ADMIN bypass, so ADMIN also needs a power row of at least this
            // level.
            int manageLevel = 30;
            if (!Ext.Net.X.IsAjaxRequest)
            {
                hdnDocumentID.Text = Request["DocumentID"];
                DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOne(hdnDocumentID.Text);
                if (document == null || document.DELETE_FLAG == 0)
                {
                    Response.Redirect("NoDocumentAlert.aspx");
                }

                string currentUserID = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);
                List<DMS_POWER> list = _bllPublicDocument.GetUserAllPowersOfDocument(hdnDocumentID.Text, currentUserID);
                decimal? maxPowerLevel = list.Max(d => d.POWER_LEVEL);
                if (maxPowerLevel == null || maxPowerLevel < manageLevel)
                {
                    Response.Redirect("NoPowerAlert.aspx");
                }

                SetDocumentInformation(hdnDocumentID.Text);
            }
        }

        protected void Save(object sender, Ext.Net.DirectEventArgs e)
        {
            string userId = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);
            decimal? maxPowerLevel = _bllPublicDocument.GetUserAllPowersOfDocument(hdnDocumentID.Text, userId).Max(d => d.POWER_LEVEL);
            // The check is repeated because Page_Load skips its checks for Ajax events such as
            // this save.
            if (maxPowerLevel == null || maxPowerLevel < (int)DMS.EnumData.PowerLevel.管理)
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>修改失败！</font>");
                return;
            }

            DMS_PUBLIC_DOCUMENT documentOld = _bllPublicDocument.GetOne(hdnDocumentID.Text);
            // The path is read before the update, so the log entry records the folder's path as it
            // was before a rename.
            string folderPath = _bllPublicDocument.GetDocumentNamePath(hdnDocumentID.Text);
            
            // Only name and remark come from the form. All other fields are carried over from the
            // stored record so the update does not blank them.
            DMS_PUBLIC_DOCUMENT document = new DMS_PUBLIC_DOCUMENT();
            document.OBJECT_ID = documentOld.OBJECT_ID;
            document.OBJECT_NAME = tfdObjectName.Text;
            document.PARENT_OBJECT_ID = documentOld.PARENT_OBJECT_ID;
            document.OBJECT_TYPE = documentOld.OBJECT_TYPE;
            document.SEQ_NO = documentOld.SEQ_NO;
            document.REMARK = tfdRemark.Text;
            document.DELETE_FLAG = documentOld.DELETE_FLAG;
            document.CREATE_USER = documentOld.CREATE_USER;
            document.CREATE_DATE = documentOld.CREATE_DATE;
            document.MODIFY_DATE = DateTime.Now;
            document.MODIFY_USER = userId;

            bool result = _bllPublicDocument.Update(document);
            if (result)
            {
                WriteLog("DMS", "DocumentDefault.aspx", 102, "修改：" + folderPath);
                ShowMsgHelper.ShowMessageBoxAlert("成功", "<font color='green'>修改成功！</font>");
            }
            else
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>修改失败！</font>");
            }
        }

        // 获取目录信息
        private void SetDocumentInformation(string documentID)
        {
            DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOne(documentID);
            // This runs only after Page_Load has redirected away from a missing or deleted
            // document, so the record is expected to exist.
            tfdObjectName.Text = document.OBJECT_NAME;
            tfdRemark.Text = document.REMARK;
        }
    }
}
