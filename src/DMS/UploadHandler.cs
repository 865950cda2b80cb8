/*
 * Stores uploaded attachment files. For a request carrying a numeric type and an objectId, each
 * non-empty posted file is saved under a per-type, per-day folder beneath the attachments root.
 * Each file is then recorded as a DMS_ATTACHMENT row through bllAttachment. Any exception ends
 * processing with status 500.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Component.Tools.DotNetUI;
using PELTARO.MES.Core.Bussiness;
using PELTARO.MES.Site.WIS;
using PELTARO.MES.Site;
namespace DMS
{
    public class UploadHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {

            try
            {
                Console.WriteLine("0");
                bllAttachment bllAttachment = new bllAttachment();
                string type = context.Request["type"];
                string ObjectID = context.Request["objectId"];
                Console.WriteLine("1");
                context.Response.CacheControl = "no-cache";
                // A request with no files, or only empty ones, saves nothing and keeps the default
                // status.
                if (context.Request.Files.Count > 0)
                {
                    //遍历所有上传文件
                    for (int i = 0; i < context.Request.Files.Count;i++)
                    {
                        HttpPostedFile file = context.Request.Files[i];
                        Console.WriteLine("11");
                        if (file.ContentLength > 0)
                        {

                            Console.WriteLine("111");
                            var attachment = new DMS_ATTACHMENT();
                            attachment.OBJECT_ID = ObjectID;
                            // decimal.Parse throws on a missing or non-numeric type, which lands
                            // in the catch and returns 500.
                            attachment.OBJECT_TYPE = decimal.Parse(type);
                            attachment.FILE_NAME = file.FileName;
                            // The generated FILE_ID also names the file on disk, while FILE_NAME
                            // keeps the client's name; e.g. report.pdf is stored as the ID
                            // followed by .pdf.
                            attachment.FILE_ID = PELTARO.MES.Component.Tools.DotNetCode.CommonHelper.GetGuid;
                            attachment.UPLOAD_DATE = DateTime.Now;
                            attachment.UPLOAD_USER = new PageBase.LoginUserInfo().UserID;
                            Console.WriteLine("1111");
                            // Groups files by type and by day, using the eight-digit
                            // year-month-day form of the current date.
                            string date = DateTime.Now.ToString("yyyyMMdd");
                            //构建上传的附件文件夹路径
                            string uploadFolder = FileHelper.AttachmentsRoot + "/" + type+ "/" + date;
                            //建立文件夹并返回文件夹虚拟路径
                            string path = PELTARO.MES.Site.UserControls.FileHelper.GetAttachmentUploadPath(uploadFolder, true);
                            Console.WriteLine("111111"+path);
                            //后缀名
                            string extention = System.IO.Path.GetExtension(attachment.FILE_NAME);
                            Console.WriteLine("11111");
                            //保存文件到虚拟路径下面
                            file.SaveAs(path + "/" + attachment.FILE_ID + extention);
                            Console.WriteLine("111111");
                            // FILE_PATH holds the folder built above, not the path returned by
                            // GetAttachmentUploadPath and not the stored file name.
                            attachment.FILE_PATH = uploadFolder;
                            Console.WriteLine("1111111");
                            // Each row is added right after its file is saved, so if a later file
                            // fails, the earlier files and rows stay in place while the response
                            // reports 500.
                            bllAttachment.Add(attachment);
                            Console.WriteLine("11111111");
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("2" + ex.Message.ToString());
                context.Response.StatusCode = 500;
            }

        }

        /// <summary>
        /// false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

    }
}
