/*
 * Shows a public folder's name, remark, and creation and modification details, read-only. On the
 * first, non-Ajax load, Page_Load reads DocumentID into hdnDocumentID and sends the user away if
 * the folder is missing or flagged deleted. Users other than ADMIN need at least one power row
 * with a level of 0 or above before the display fields are filled.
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

namespace DMS.PublicDocument
{
    public partial class FolderInfoView : PageBase
    {
        bllPublicDocument _bllPublicDocument = new bllPublicDocument();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Ext.Net.X.IsAjaxRequest)
            {
                hdnDocumentID.Text = Request["DocumentID"];
                DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOne(hdnDocumentID.Text);
                if (document == null || document.DELETE_FLAG == 0)
                {
                    Response.Redirect("NoDocumentAlert.aspx");
                }

                // 管理员直接皆有权限
                string currentUserID = DocumentHelper.FormatUserID((new PageBase.LoginUserInfo()).UserID);
                if (!currentUserID.Equals("ADMIN"))
                {
                    List<DMS_POWER> list = _bllPublicDocument.GetUserAllPowersOfDocument(hdnDocumentID.Text, currentUserID);
                    decimal? maxPowerLevel = list.Max(d => d.POWER_LEVEL);
                    // Any level passes, including 0, so this rejects only users with no power
                    // rows, or with only null or negative levels, on the folder.
                    if (maxPowerLevel == null || maxPowerLevel < 0)
                    {
                        Response.Redirect("NoPowerAlert.aspx");
                    }
                }

                SetDocumentInformation(hdnDocumentID.Text);
            }
        }

        #region 方法
        
        // 获取目录信息
        private void SetDocumentInformation(string documentID)
        {
            DMS_PUBLIC_DOCUMENT document = _bllPublicDocument.GetOneWithUserName(documentID);
            // A null result leaves every display field unchanged.
            if (document != null)
            {
                dpfObjectName.Text = document.OBJECT_NAME;
                dpfRemark.Text = document.REMARK;
                dpfCreateUser.Text = document.CREATE_USER;
                // Null dates show as empty text; others show as year-month-day with 24-hour time
                // to the second.
                dpfCreateDate.Text = document.CREATE_DATE == null ? "" : Convert.ToDateTime(document.CREATE_DATE).ToString("yyyy-MM-dd HH:mm:ss");
                dpfModifyUser.Text = document.MODIFY_USER;
                dpfModifyDate.Text = document.MODIFY_DATE == null ? "" : Convert.ToDateTime(document.MODIFY_DATE).ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        #endregion 方法
    }
}
