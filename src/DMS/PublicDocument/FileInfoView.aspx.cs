/*
 * Shows a read-only summary of one public document whose ID arrives as the DocumentID request
 * value. On the first, non-Ajax load the page keeps that ID in a hidden field and checks the
 * record. A missing record or a DELETE_FLAG of 0 sends the visitor to NoDocumentAlert.aspx. Any
 * user whose formatted ID is not ADMIN goes to NoPowerAlert.aspx when their highest power on the
 * document is below 可见文件标题. Only after these checks does SetDocumentInformation fill the display
 * fields and the A, B and C text fields, using two lookups of the same record.
 */
namespace DMS.PublicDocument
{
    using Ext.Net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;
    using PELTARO.MES.Component.Tools.DotNetUI;
    using PELTARO.MES.Core.Model;
    using PELTARO.MES.Site;

    /// <summary>
    /// 文件信息类
    /// </summary>
    public partial class FileInfoView : PageBase
    {
        //
        // 公共文档Bll对象实例
        //
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();

        /// <summary>
        /// 页面加载载入其他页面时，将在页面加载时处理
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断页面是否是被加载过，如果不是再去加载其他数据，如加载过，某些数据则不需要重新加载 
            if (!X.IsAjaxRequest)
            {
                //将文件ID绑定给隐藏域存储
                this.hdnDocumentID.Text = this.Request["DocumentID"];

                //判断当前文件是否存在或是否被删除
                DMS_PUBLIC_DOCUMENT dmsDocument = _bllPublicDocument.GetOne(this.hdnDocumentID.Text);
                // A null record and a DELETE_FLAG of 0 are both handled as having no document to
                // show.
                if (dmsDocument == null || dmsDocument.DELETE_FLAG == 0)
                {
                    // Response.Redirect with only a URL ends the response, so the power check and
                    // the binding below do not run for a rejected request.
                    this.Response.Redirect("NoDocumentAlert.aspx");
                }

                //获取当前用户ID
                string userID = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);

                //如果不是管理员则需要判断权限
                if (!userID.Equals("ADMIN"))
                {
                    //获取当前用户对该文件的权限
                    List<DMS_POWER> powers = _bllPublicDocument.GetUserAllPowersOfDocument(this.hdnDocumentID.Text, userID);
                    // Max over nullable decimals gives null when the user holds no power rows, and
                    // the next check handles that the same as a level that is too low.
                    decimal? maxPower = powers.Max(d => d.POWER_LEVEL);

                    //查看文件信息至少需要可见文件标题权限
                    int initPower = (int)DMS.EnumData.PowerLevel.可见文件标题;
                    // Levels are compared by number, so any granted level at or above 可见文件标题
                    // passes, including a highest row exactly equal to it.
                    if (maxPower == null || maxPower < initPower)
                    {
                        //如果没有权限 则提示
                        this.Response.Redirect("NoPowerAlert.aspx");
                    }
                }

                //将数据绑定到页面中
                this.SetDocumentInformation(this.hdnDocumentID.Text);
            }
        }

        /// <summary>
        /// 根据文件ID获取文件信息 并绑定到前台
        /// </summary>
        /// <param name="documentID"></param>
        private void SetDocumentInformation(string documentID)
        {
            // If this lookup returns null, nothing is bound and every field keeps whatever the
            // markup gives it.
            DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOneWithUserName(documentID);
            if (document != null)
            {
                // The path text comes from a separate call keyed on the same ID, not from the
                // record fetched above.
                this.dpfFilePath.Text = _bllPublicDocument.GetDocumentNamePath(documentID);
                this.dpfObjectName.Text = document.OBJECT_NAME;
                this.dpfTopicName.Text = document.TOPIC_NAME;
                this.dpfSummary.Text = document.SUMMARY;
                this.dpfLastName.Text = document.LAST_NAME;
                
                //格式化显示大小
                long fileSize = document.FILE_SIZE == null ? 0 : Convert.ToInt64(document.FILE_SIZE);
                // A null FILE_SIZE is passed to CountSize as 0 bytes rather than leaving the field
                // blank.
                this.dpfFileSize.Text = DocumentHelper.CountSize(fileSize);

                this.dpfRemark.Text = document.REMARK;
                this.dpfCreateUser.Text = document.CREATE_USER;
                // A null date becomes an empty string; otherwise it is written as year-month-day
                // followed by 24-hour time with seconds.
                this.dpfCreateDate.Text = document.CREATE_DATE == null ? "" : Convert.ToDateTime(document.CREATE_DATE).ToString("yyyy-MM-dd HH:mm:ss");
                this.dpfModifyUser.Text = document.MODIFY_USER;
                this.dpfModifyDate.Text = document.MODIFY_DATE == null ? "" : Convert.ToDateTime(document.MODIFY_DATE).ToString("yyyy-MM-dd HH:mm:ss"); 

                // The A, B and C fields come from a second fetch with GetOne rather than from the
                // record above; A1 to A17, B1 to B11 and C1 to C7 map one to one onto the
                // same-named text fields.
                DMS_PUBLIC_DOCUMENT detail = _bllPublicDocument.GetOne(documentID);
                this.A1.Text = detail.A1;
                this.A2.Text = detail.A2;
                this.A3.Text = detail.A3;
                this.A4.Text = detail.A4;
                this.A5.Text = detail.A5;
                this.A6.Text = detail.A6;
                this.A7.Text = detail.A7;
                this.A8.Text = detail.A8;
                this.A9.Text = detail.A9;
                this.A10.Text = detail.A10;
                this.A11.Text = detail.A11;
                this.A12.Text = detail.A12;
                this.A13.Text = detail.A13;
                this.A14.Text = detail.A14;
                this.A15.Text = detail.A15;
                this.A16.Text = detail.A16;
                this.A17.Text = detail.A17;
                this.B1.Text = detail.B1;
                this.B2.Text = detail.B2;
                this.B3.Text = detail.B3;
                this.B4.Text = detail.B4;
                this.B5.Text = detail.B5;
                this.B6.Text = detail.B6;
                this.B7.Text = detail.B7;
                this.B8.Text = detail.B8;
                this.B9.Text = detail.B9;
                this.B10.Text = detail.B10;
                this.B11.Text = detail.B11;
                this.C1.Text = detail.C1;
                this.C2.Text = detail.C2;
                this.C3.Text = detail.C3;
                this.C4.Text = detail.C4;
                this.C5.Text = detail.C5;
                this.C6.Text = detail.C6;
                this.C7.Text = detail.C7;
            }
        }
    }
}
