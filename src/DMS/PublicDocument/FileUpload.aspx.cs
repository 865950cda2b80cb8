/*
 * Handles file uploads into a public document folder. On the first, non-Ajax load, Page_Load reads
 * the folder ID from the ParentFolderID query value into hidParentID. It sends the user away if
 * the folder is missing or flagged deleted, or if their highest power on it is below 10. Each
 * uploaded file then arrives in MultiUpload1_FileUpload, which checks the power again, builds the
 * record with GetDocument and its power rows with GetPowers, saves the file to disk, and adds the
 * record and its powers together. Later Ajax events rely on hidParentID for the folder ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Site;
using PELTARO.MES.Component.Tools.DotNetCode;

namespace DMS.PublicDocument
{
    public partial class FileUpload : PageBase
    {
        bllPublicDocument _bllPublicDocument = new bllPublicDocument();
        /// <summary>
        /// Resolved once per page instance and used for the power checks and as the creator of
        /// every record and power row built here.
        /// </summary>
        string currentUserID = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);

        protected void Page_Load(object sender, EventArgs e)
        {
            int powerLevel = 10;
            // The checks run only on the first load. Ajax events such as the upload handler skip
            // them, which is why that handler checks the power again.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                hidParentID.Text = Request["ParentFolderID"];
                DMS_PUBLIC_DOCUMENT currentDocument = _bllPublicDocument.GetOne(hidParentID.Text);
                // A DELETE_FLAG of 0 marks a removed document, and new records here are written
                // with 1.
                if (currentDocument == null || currentDocument.DELETE_FLAG == 0)
                {
                    Response.Redirect("NoDocumentAlert.aspx");
                }

                List<DMS_POWER> list = _bllPublicDocument.GetUserAllPowersOfDocument(hidParentID.Text, currentUserID);
                // Max over nullable values yields null when the user has no power rows, so the
                // null test also covers an empty list.
                decimal? maxPowerLevel = list.Max(d => d.POWER_LEVEL);
                if (maxPowerLevel == null || maxPowerLevel < powerLevel)
                {
                    Response.Redirect("NoPowerAlert.aspx");
                }
            }
        }
        // 生成Document
        private DMS_PUBLIC_DOCUMENT GetDocument(HttpPostedFile file)
        {
            DMS_PUBLIC_DOCUMENT m = new DMS_PUBLIC_DOCUMENT();

            // The file is later stored on disk under this generated ID plus its extension, not
            // under its uploaded name.
            m.OBJECT_ID = CommonHelper.GetGuid;
            m.OBJECT_NAME = file.FileName;
            m.PARENT_OBJECT_ID = hidParentID.Text;
            m.OBJECT_TYPE = 1;
            m.TOPIC_NAME = tfdTopicName.Text;
            m.SUMMARY = taSummary.Text;
            m.LAST_NAME = Path.GetExtension(file.FileName);
            // This is a placeholder until the file is written; the upload handler replaces it with
            // the size of the saved file.
            m.FILE_SIZE = 0;
            m.REMARK = tfdRemark.Text;
            m.DELETE_FLAG = 1;
            m.CREATE_USER = currentUserID;
            m.CREATE_DATE = DateTime.Now;
            m.A1 = A1.Text;
            m.A2 = A2.Text;
            m.A3 = A3.Text;
            m.A4 = A4.Text;
            m.A5 = A5.Text;
            m.A6 = A6.Text;
            m.A7 = A7.Text;
            m.A8 = A8.Text;
            m.A9 = A9.Text;
            m.A10 = A10.Text;
            m.A11 = A11.Text;
            m.A12 = A12.Text;
            m.A13 = A13.Text;
            m.A14 = A14.Text;
            m.A15 = A15.Text;
            m.A16 = A16.Text;
            m.A17 = A17.Text;
            m.B1 = B1.Text;
            m.B2 = B2.Text;
            m.B3 = B3.Text;
            m.B4 = B4.Text;
            m.B5 = B5.Text;
            m.B6 = B6.Text;
            m.B7 = B7.Text;
            m.B8 = B8.Text;
            m.B9 = B9.Text;
            m.B10 = B10.Text;
            m.B11 = B11.Text;
            m.C1 = C1.Text;
            m.C2 = C2.Text;
            m.C3 = C3.Text;
            m.C4 = C4.Text;
            m.C5 = C5.Text;
            m.C6 = C6.Text;
            m.C7 = C7.Text;
            return m;
        }
        // 获取权限
        private List<DMS_POWER> GetPowers(DMS_PUBLIC_DOCUMENT document, bool isInherit)
        {
            int adminPowerLevel = 30;
            int editorPowerLevel = 20;
            int readerPowerLevel = 10;

            List<DMS_POWER> lstPowers = new List<DMS_POWER>();

            //获取当前权限最大序号
            decimal? currentMaxSeqNo;
            // Without inheritance the list stays empty and ends up holding only the creator's
            // admin row added below.
            if (isInherit)
            {
                List<DMS_POWER> parentPowers = _bllPublicDocument.GetPowers(hidParentID.Text);
                foreach (DMS_POWER m in parentPowers)
                {
                    // 除自己外现有管理员权限
                    if (m.USER_ID == currentUserID && m.POWER_LEVEL == adminPowerLevel)
                    {
                        continue;
                    }
                    // 修改和阅读权限之外的权限
                    if (m.POWER_LEVEL == editorPowerLevel || m.POWER_LEVEL == 0 || m.POWER_LEVEL == readerPowerLevel)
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
                    dp.CREATE_USER = currentUserID;
                    dp.CREATE_DATE = DateTime.Now;

                    lstPowers.Add(dp);
                }
            }

            currentMaxSeqNo = lstPowers.Max(d => d.SEQ_NO);
            // Max of an empty list is null, which becomes 0 here, so the creator's row gets SEQ_NO
            // 1. With copied SEQ_NO values 3 and 5 it gets 6.
            currentMaxSeqNo = currentMaxSeqNo == null ? 0 : lstPowers.Max(d => d.SEQ_NO);

            // 添加管理权限
            lstPowers.Add(new DMS_POWER() { P_ID = CommonHelper.GetGuid, OBJECT_ID = document.OBJECT_ID, USER_ID = currentUserID, USER_TYPE = 1, POWER_LEVEL = adminPowerLevel, SEQ_NO = currentMaxSeqNo == null ? null : Decimal.Add((decimal)currentMaxSeqNo, 1), CREATE_USER = currentUserID, CREATE_DATE = DateTime.Now });
            return lstPowers;
        }
        // 上传文件
        protected void MultiUpload1_FileUpload(object sender, Ext.Net.FileUploadEventArgs e)
        {
            HttpPostedFile file = e.PostedFile;
            // The power is checked again on every upload, since Page_Load does not run its checks
            // for Ajax events.
            decimal? maxPowerLevel = _bllPublicDocument.GetUserAllPowersOfDocument(hidParentID.Text, currentUserID).Max(d => d.POWER_LEVEL);
            if (maxPowerLevel == null || maxPowerLevel < 10)
            {
                Ext.Net.X.Msg.Notify("失败", "<font color='red'>您没有该文件夹的写入权限！</font>").Show();
                return;
            }
            // 生成Document
            DMS_PUBLIC_DOCUMENT document = GetDocument(file);
            // 获取权限
            List<DMS_POWER> powers = GetPowers(document, cbxIsInherit.Checked);

            string strServerPath = DocumentHelper.GetPublicUploadPath(hidParentID.Text, true);
            // For example, a generated ID with extension ".pdf" is stored as the upload path, then
            // "/", then the ID followed by ".pdf".
            string strServerFullPath = strServerPath + "/" + document.OBJECT_ID + document.LAST_NAME;
            // If no upload path is returned, the file is neither saved nor recorded, and no
            // message is shown.
            if (!String.IsNullOrEmpty(strServerPath))
            {
                file.SaveAs(strServerFullPath);
                // The size is read back from the saved file before the record is added, so the
                // stored size matches what is on disk.
                document.FILE_SIZE = DocumentHelper.GetFileSize(strServerFullPath);

                //入库
                _bllPublicDocument.Add(document, powers);
            }
        }
    }
}
