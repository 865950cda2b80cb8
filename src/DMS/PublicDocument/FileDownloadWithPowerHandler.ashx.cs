/*
 * Sends a stored public document file to the browser as a download. It first checks that the
 * record exists and that the signed-in user's highest power level on it is at least 3. Each
 * failing check redirects to an alert page, and Response.Redirect ends the request, so later steps
 * run only when the check passed. The file on disk is located from the parent's upload folder plus
 * the record's OBJECT_ID and LAST_NAME, while OBJECT_NAME is used only as the name offered to the
 * browser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Core.Bussiness;

namespace DMS.PublicDocument
{
    /// <summary>
    /// 按权限下载文件
    /// </summary>
    public class FileDownloadWithPowerHandler : IHttpHandler
    {
        #region 变量声明
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();
        #endregion

        #region ProcessRequest方法
        /// <summary>
        /// ProcessRequest方法
        /// </summary>
        /// <param name="context">上下文</param>
        public void ProcessRequest(HttpContext context)
        {
            // Minimum POWER_LEVEL for download, lower than the 30 that FileInfoEdit needs for
            // editing; a user at level 5 can download a file but not edit its details.
            int needPower = 3;

            string documentID = HttpContext.Current.Request.Params["DocumentID"];

            DMS_PUBLIC_DOCUMENT doc = this._bllPublicDocument.GetOne(documentID);

            // A missing record and a record whose DELETE_FLAG is 0 both lead to the same alert
            // page.
            if (doc == null || doc.DELETE_FLAG == 0)
            {
                HttpContext.Current.Response.Redirect("NoDocumentAlert.aspx");
            }

            string userID = DocumentHelper.FormatUserID(new PELTARO.MES.Site.PageBase.LoginUserInfo().UserID);

            List<DMS_POWER> powers = this._bllPublicDocument.GetUserAllPowersOfDocument(documentID, userID);

            // The user's best power decides: levels 2 and 10 give 10, which passes 3.
            decimal? power = powers.Max(d => d.POWER_LEVEL);

            if (power == null || power < needPower) //判断是否有权限
            {
                HttpContext.Current.Response.Redirect("NoPowerAlert.aspx");
            }

            string fileName = doc.OBJECT_NAME;

            string filePath = DocumentHelper.GetPublicUploadPath(doc.PARENT_OBJECT_ID, false) + "/" + doc.OBJECT_ID + doc.LAST_NAME;

            if (File.Exists(filePath))
            {
                HttpContext.Current.Response.ContentType = "application/octet-stream";
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName));
                HttpContext.Current.Response.TransmitFile(filePath);
                HttpContext.Current.Response.End();
            }
            else
            {
                HttpContext.Current.Response.Redirect("NoDocumentAlert.aspx");
            }
        }
        #endregion

        #region IsReusable属性
        /// <summary>
        /// IsReusable属性
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
