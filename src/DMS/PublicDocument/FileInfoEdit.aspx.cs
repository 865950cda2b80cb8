/*
 * Shows and saves the editable details of one public document. On the first load Page_Load stores
 * the DocumentID query value in the hidden field hdnDocumentID. It redirects to an alert page if
 * the record is missing, has DELETE_FLAG 0, or the user's highest power level is under 30, and
 * otherwise fills the form through SetDocumentInformation. Save runs on a later Ext.Net direct
 * event: it reads the ID back from the hidden field, checks the power level again, and writes a
 * new record built from the stored one and the form.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Ext.Net;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Core.Bussiness;
using PELTARO.MES.Component.Tools;
using PELTARO.MES.Component.Tools.DotNetUI;
using System.Collections.Generic;

namespace DMS.PublicDocument
{
    public partial class FileInfoEdit : PELTARO.MES.Site.PageBase
    {
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                // Save reads the document ID only from this hidden field, so the value set here
                // must carry over to the later direct event.
                this.hdnDocumentID.Text = base.Request["DocumentID"];

                DMS_PUBLIC_DOCUMENT doc = this._bllPublicDocument.GetOne(this.hdnDocumentID.Text);

                if (doc == null || doc.DELETE_FLAG == 0)
                {
                    // Response.Redirect ends the request, so neither the power check nor
                    // SetDocumentInformation runs for a missing or flagged record.
                    base.Response.Redirect("NoDocumentAlert.aspx");
                }

                const int needPower = 30;

                string userID = DocumentHelper.FormatUserID(new PELTARO.MES.Site.PageBase.LoginUserInfo().UserID);

                List<DMS_POWER> powers = this._bllPublicDocument.GetUserAllPowersOfDocument(this.hdnDocumentID.Text, userID);

                decimal? power = powers.Max(d => d.POWER_LEVEL);

                // With powers at levels 3 and 20 the highest is 20, which is under 30, so the user
                // is sent away even though download would be allowed.
                if (power == null || power < needPower) //判断是否有编辑权限
                {
                    base.Response.Redirect("NoPowerAlert.aspx");
                }

                #region 展示文件基本信息
                SetDocumentInformation(this.hdnDocumentID.Text);
                #endregion
            }
        }

        #region Save(保存修改)
        /// <summary>
        /// The power check is repeated here because Page_Load's checks run only on a non-Ajax
        /// request. A failed check and a failed update show the same message.
        /// </summary>
        protected void Save(object sender, DirectEventArgs e)
        {
            //记录修改人
            string userID = DocumentHelper.FormatUserID(new PELTARO.MES.Site.PageBase.LoginUserInfo().UserID);

            const int needPower = 30;

            List<DMS_POWER> powers = this._bllPublicDocument.GetUserAllPowersOfDocument(this.hdnDocumentID.Text, userID);

            decimal? power = powers.Max(d => d.POWER_LEVEL);

            if (power == null || power < needPower) //判断是否有编辑权限
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>修改失败！</font>");
                return;
            }

            //获取修改前的备份
            DMS_PUBLIC_DOCUMENT docBeforeModify = this._bllPublicDocument.GetOne(this.hdnDocumentID.Text);

            // Read before the update so the log entry names the document as it was before any
            // rename.
            string oldDocNamePath = this._bllPublicDocument.GetDocumentNamePath(this.hdnDocumentID.Text);

            // Fields the form does not edit, such as type, parent, file size and creation data,
            // are copied from the stored record so the new object carries the stored values.
            DMS_PUBLIC_DOCUMENT news = new DMS_PUBLIC_DOCUMENT();
            news.OBJECT_ID = docBeforeModify.OBJECT_ID;
            news.OBJECT_NAME = this.tfdObjectName.Text;
            news.PARENT_OBJECT_ID = docBeforeModify.PARENT_OBJECT_ID;
            news.OBJECT_TYPE = docBeforeModify.OBJECT_TYPE;
            news.TOPIC_NAME = this.tfdTopicName.Text;
            news.SUMMARY = this.taSummary.Text;
            news.LAST_NAME = docBeforeModify.LAST_NAME;
            news.FILE_SIZE = docBeforeModify.FILE_SIZE;
            news.SEQ_NO = docBeforeModify.SEQ_NO;
            news.REMARK = this.tfdRemark.Text;
            news.DELETE_FLAG = docBeforeModify.DELETE_FLAG;
            news.CREATE_USER = docBeforeModify.CREATE_USER;
            news.CREATE_DATE = docBeforeModify.CREATE_DATE;

            news.MODIFY_DATE = DateTime.Now;
            news.MODIFY_USER = userID;

            // Each attribute box is taken as it stands, so a box cleared on the form gives an
            // empty value to the update.
            news.A1 = A1.Text;
            news.A2 = A2.Text;
            news.A3 = A3.Text;
            news.A4 = A4.Text;
            news.A5 = A5.Text;
            news.A6 = A6.Text;
            news.A7 = A7.Text;
            news.A8 = A8.Text;
            news.A9 = A9.Text;
            news.A10 = A10.Text;
            news.A11 = A11.Text;
            news.A12 = A12.Text;
            news.A13 = A13.Text;
            news.A14 = A14.Text;
            news.A15 = A15.Text;
            news.A16 = A16.Text;
            news.A17 = A17.Text;

            news.B1 = B1.Text;
            news.B2 = B2.Text;
            news.B3 = B3.Text;
            news.B4 = B4.Text;
            news.B5 = B5.Text;
            news.B6 = B6.Text;
            news.B7 = B7.Text;
            news.B8 = B8.Text;
            news.B9 = B9.Text;
            news.B10 = B10.Text;
            news.B11 = B11.Text;

            news.C1 = C1.Text;
            news.C2 = C2.Text;
            news.C3 = C3.Text;
            news.C4 = C4.Text;
            news.C5 = C5.Text;
            news.C6 = C6.Text;
            news.C7 = C7.Text;

            bool isOK = this._bllPublicDocument.Update(news);

            if (isOK)
            {
                // The log entry is written only after a successful update.
                WriteLog("DMS", "DocumentDefault.aspx", 102, "修改：" + oldDocNamePath);
                ShowMsgHelper.ShowMessageBoxAlert("成功", "<font color='green'>修改成功！</font>");
            }
            else
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>修改失败！</font>");
            }
        }
        #endregion

        #region 展示文件基本信息
        /// <summary>
        /// 展示文件基本信息
        /// </summary>
        /// <param name="documentID">文件ID</param>
        private void SetDocumentInformation(string documentID)
        {
            // Reached only from Page_Load after the record passed its checks, so doc is expected
            // to be present here.
            DMS_PUBLIC_DOCUMENT doc = this._bllPublicDocument.GetOne(documentID);
            this.tfdObjectName.Text = doc.OBJECT_NAME;
            this.tfdTopicName.Text = doc.TOPIC_NAME;
            this.taSummary.Text = doc.SUMMARY;
            this.tfdRemark.Text = doc.REMARK;
            
            // A1 to C7 are loaded one to one into the boxes of the same names, which Save later
            // reads back the same way.
            A1.Text = doc.A1;
            A2.Text = doc.A2;
            A3.Text = doc.A3;
            A4.Text = doc.A4;
            A5.Text = doc.A5;
            A6.Text = doc.A6;
            A7.Text = doc.A7;
            A8.Text = doc.A8;
            A9.Text = doc.A9;
            A10.Text = doc.A10;
            A11.Text = doc.A11;
            A12.Text = doc.A12;
            A13.Text = doc.A13;
            A14.Text = doc.A14;
            A15.Text = doc.A15;
            A16.Text = doc.A16;
            A17.Text = doc.A17;

            B1.Text = doc.B1;
            B2.Text = doc.B2;
            B3.Text = doc.B3;
            B4.Text = doc.B4;
            B5.Text = doc.B5;
            B6.Text = doc.B6;
            B7.Text = doc.B7;
            B8.Text = doc.B8;
            B9.Text = doc.B9;
            B10.Text = doc.B10;
            B11.Text = doc.B11;

            C1.Text = doc.C1;
            C2.Text = doc.C2;
            C3.Text = doc.C3;
            C4.Text = doc.C4;
            C5.Text = doc.C5;
            C6.Text = doc.C6;
            C7.Text = doc.C7;
        }
        #endregion
    }
}
