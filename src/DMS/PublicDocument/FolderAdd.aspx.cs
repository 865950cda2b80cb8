/*
 * Creates a subfolder inside a public document folder. On the first, non-Ajax load, Page_Load
 * reads ParentFolderID into hidParentID. It sends the user away if that folder is missing or
 * flagged deleted, or if a user other than ADMIN has a highest power on it below 20. Save repeats
 * the power check, builds the folder record, optionally copies the parent's power rows, and gives
 * a non-ADMIN creator an admin row. It then adds the folder with its powers in one call, whose
 * result picks the success or failure message.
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
    public partial class FolderAdd : PageBase
    {
        bllPublicDocument _bllPublicDocument = new bllPublicDocument();

        protected void Page_Load(object sender, EventArgs e)
        {
            int manageLevel = 20;
            if (!Ext.Net.X.IsAjaxRequest)
            {
                hidParentID.Text = Request["ParentFolderID"];
                DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOne(hidParentID.Text);
                if (document == null || document.DELETE_FLAG == 0)
                {
                    Response.Redirect("NoDocumentAlert.aspx");
                }

                // 管理员直接皆有权限
                string currentUserID = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);
                // The exact ID ADMIN skips the power lookup entirely.
                if (!currentUserID.Equals("ADMIN"))
                {
                    List<DMS_POWER> list = _bllPublicDocument.GetUserAllPowersOfDocument(hidParentID.Text, currentUserID);
                    decimal? maxPowerLevel = list.Max(d => d.POWER_LEVEL);
                    if (maxPowerLevel == null || maxPowerLevel < manageLevel)
                    {
                        Response.Redirect("NoPowerAlert.aspx");
                    }
                }
            }
        }

        protected void Save(object sender, Ext.Net.DirectEventArgs e)
        {
            int adminPowerLevel = 30;
            List<DMS_POWER> powers = new List<DMS_POWER>();
            string userId = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);
            decimal? maxPowerLevel = _bllPublicDocument.GetUserAllPowersOfDocument(hidParentID.Text, userId).Max(d => d.POWER_LEVEL);
            // The check is repeated because Page_Load skips its checks for Ajax events; ADMIN
            // passes whatever its power rows say.
            if (!userId.Equals("ADMIN") && (maxPowerLevel == null || maxPowerLevel < 20))
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>添加失败！</font>");
                return;
            }

            //Document
            DMS_PUBLIC_DOCUMENT document = new DMS_PUBLIC_DOCUMENT();
            document.OBJECT_ID = CommonHelper.GetGuid;
            document.OBJECT_NAME = tfdObjectName.Text;
            document.PARENT_OBJECT_ID = hidParentID.Text;
            document.REMARK = tfdRemark.Text;
            // 0 marks a folder, while the upload page writes 1 for files; DELETE_FLAG 1 marks the
            // record as live.
            document.OBJECT_TYPE = 0;
            document.DELETE_FLAG = 1;
            document.CREATE_USER = userId;
            document.CREATE_DATE = DateTime.Now;

            if (cbxIsInherit.Checked)
            {
                // Parent
                List<DMS_POWER> parentPowers = _bllPublicDocument.GetPowers(hidParentID.Text);
                foreach (DMS_POWER m in parentPowers)
                {
                    // 除自己外现有管理员权限
                    if (m.USER_ID == userId && m.POWER_LEVEL == adminPowerLevel)
                    {
                        continue;
                    }

                    DMS_POWER dp = new DMS_POWER();

                    dp.P_ID = CommonHelper.GetGuid;
                    dp.OBJECT_ID = document.OBJECT_ID;
                    dp.USER_ID = m.USER_ID;
                    dp.USER_TYPE = m.USER_TYPE;
                    dp.POWER_LEVEL = m.POWER_LEVEL;
                    dp.SEQ_NO = m.SEQ_NO;
                    dp.CREATE_USER = userId;
                    dp.CREATE_DATE = DateTime.Now;

                    powers.Add(dp);
                }
            }

            // ADMIN gets no explicit row on the new folder, while a non-ADMIN creator gets exactly
            // one level-30 row.
            if (!userId.Equals("ADMIN"))
            {
                // 获取权限
                decimal? currentMaxSeqNo;
                currentMaxSeqNo = powers.Max(d => d.SEQ_NO);
                // An empty list gives a null Max, turned into 0, so the admin row gets SEQ_NO 1.
                // Otherwise it takes the highest copied SEQ_NO plus one, for example 4 after
                // copied values 2 and 3.
                currentMaxSeqNo = currentMaxSeqNo == null ? 0 : powers.Max(d => d.SEQ_NO);
                // 添加管理权限
                powers.Add(new DMS_POWER() { P_ID = CommonHelper.GetGuid, OBJECT_ID = document.OBJECT_ID, USER_ID = userId, USER_TYPE = 1, POWER_LEVEL = adminPowerLevel, SEQ_NO = currentMaxSeqNo == null ? null : Decimal.Add((decimal)currentMaxSeqNo, 1), CREATE_USER = userId, CREATE_DATE = DateTime.Now });
            }

            // The folder record and its power rows go to the business layer in a single call.
            bool result = _bllPublicDocument.Add(document, powers);
            if (result)
            {
                ShowMsgHelper.ShowMessageBoxAlert("成功", "<font color='green'>添加成功！</font>");
            }
            else
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>添加失败！</font>");
            }
        }
    }
}
