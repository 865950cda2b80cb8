/*
 * Stores each non-empty posted file and records it as a DMS_ATTACHMENT tied to the objectId and
 * numeric type from the request. Files go to AttachmentsRoot/<type>/<yyyyMMdd> and are named by a
 * fresh GUID plus the original extension. The record keeps that relative folder and the original
 * file name.
 */
using System;
using System.Web;
using System.Web.UI;
using PELTARO.MES.Site.UserControls;
using PELTARO.MES.Core.Bussiness;
using System.IO;
using System.Web.UI.WebControls;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Component.Tools.DotNetCode;
using PELTARO.MES.Site.WIS;

namespace DMS
{
  public partial class AttachmentUploadHandler : PELTARO.MES.Site.PageBase
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      bllAttachment bllAttachment = new bllAttachment();
      //获取页面参数
      string type = Request["type"];
      string objectId = Request["objectId"];
      Response.CacheControl = "no-cache";
      if (this.Page.Request.Files.Count > 0)
      {     
        //如果大于１个文件
        for (int i = 0; i < this.Page.Request.Files.Count; i++)
        {
          System.Web.HttpPostedFile file = this.Page.Request.Files[i];
          if (file.ContentLength>0)
          {
            PELTARO.MES.Core.Model.DMS_ATTACHMENT attachment = new PELTARO.MES.Core.Model.DMS_ATTACHMENT();
            attachment.OBJECT_ID = objectId;
            // decimal.Parse throws when type is missing or not numeric, which ends the request
            // before this file is saved.
            attachment.OBJECT_TYPE = decimal.Parse(type);
            attachment.FILE_NAME = file.FileName;
            attachment.FILE_ID = CommonHelper.GetGuid;
            attachment.UPLOAD_DATE = DateTime.Now;
            attachment.UPLOAD_USER = (new PELTARO.MES.Site.PageBase.LoginUserInfo()).UserID;
                      
            //1.保存文件
            string datestr = DateTime.Now.ToString("yyyyMMdd");
            string strSaveDir = PELTARO.MES.Site.WIS.FileHelper.AttachmentsRoot + "/" + type.ToString()+"/"+ datestr ;

            //绝对路径==服务器绝对路径,没有斜杠结尾
            string fileuploadpath = PELTARO.MES.Site.UserControls.FileHelper.GetAttachmentUploadPath(strSaveDir, true);

            string strFileExtension = Path.GetExtension(attachment.FILE_NAME);

            // The file is written before the record is added, so a failed SaveAs leaves no record
            // behind; FILE_PATH keeps the relative folder, not fileuploadpath.
            file.SaveAs(fileuploadpath + "/" + attachment.FILE_ID + strFileExtension);

            attachment.FILE_PATH = strSaveDir;

            bllAttachment.Add(attachment);
          }         
        }
      }
    }
  }
}
