/*
 * Maps attachment directories to server folders under the VirtualDMSFileRoot app setting, and
 * sends, zips or deletes attachment files found through their DMS_ATTACHMENT rows. Every file
 * location comes from GetAttachmentFile: the row's directory, then FILE_ID, then the extension of
 * the original FILE_NAME. Single downloads stream the file from disk. Packages are built wholly in
 * memory before being written. Deleting removes the disk file first and then the row.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.UI;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;

namespace PELTARO.MES.Site.UserControls
{
    /// <summary>
    /// 附件与档案文件帮助类
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 档案根目录（相对文档虚拟根目录）
        /// </summary>
        public static readonly string ArchivesRoot = "DMS/Archives";

        /// <summary>
        /// 获取附件目录的服务器绝对路径（没有斜杠结尾）
        /// </summary>
        /// <param name="dir">相对文档虚拟根目录的目录</param>
        /// <param name="create">不存在时是否创建</param>
        public static string GetAttachmentUploadPath(string dir, bool create)
        {
            // For example, with the setting "Files" and dir "DMS/Archives", this maps
            // "~/Files/DMS/Archives".
            string path = HttpContext.Current.Server.MapPath("~/" + ConfigurationManager.AppSettings["VirtualDMSFileRoot"] + "/" + dir);
            // With create false, the path is returned even if the folder does not exist.
            if (create && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// 获取档案目录的服务器绝对路径（没有斜杠结尾）
        /// </summary>
        /// <param name="dir">相对文档虚拟根目录的目录</param>
        /// <param name="create">不存在时是否创建</param>
        public static string GetArchivesUploadPath(string dir, bool create)
        {
            // Archives use the same root mapping as attachments; only the dir the caller passes
            // differs, such as ArchivesRoot.
            return GetAttachmentUploadPath(dir, create);
        }

        /// <summary>
        /// 下载一个附件
        /// </summary>
        /// <param name="fileId">附件ID</param>
        /// <param name="page">当前页面</param>
        public static void DownLoadAttachment(string fileId, Page page)
        {
            DMS_ATTACHMENT attachment = new bllAttachment().GetOne(fileId);
            if (attachment == null)
            {
                // An unknown ID writes nothing, so the page goes on with its normal response.
                return;
            }
            // Clear drops output already buffered so the file is the whole body. End stops page
            // processing so nothing is rendered after it.
            page.Response.Clear();
            page.Response.ContentType = "application/octet-stream";
            // The name is URL-encoded as UTF-8 so non-ASCII names survive in the header; a space
            // becomes "+".
            page.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(attachment.FILE_NAME, Encoding.UTF8));
            page.Response.TransmitFile(GetAttachmentFile(attachment));
            page.Response.End();
        }

        /// <summary>
        /// 将多个附件打包为一个zip文件下载
        /// </summary>
        /// <param name="name">zip文件名，为null时为“附件.zip”</param>
        /// <param name="fileIds">附件ID列表</param>
        /// <param name="page">当前页面</param>
        public static void DownLoadAttachmentsPackage(string name, List<string> fileIds, Page page)
        {
            bllAttachment bll = new bllAttachment();
            // The whole zip is held in memory, so memory use grows with the total size of the
            // selected files.
            using (MemoryStream stream = new MemoryStream())
            {
                // leaveOpen is true because disposing the archive writes its central directory
                // into the stream. ToArray below must therefore run after this block closes, and
                // the stream must still be usable.
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (string fileId in fileIds)
                    {
                        DMS_ATTACHMENT attachment = bll.GetOne(fileId);
                        if (attachment == null)
                        {
                            // Unknown IDs are skipped silently. A row whose file is missing on
                            // disk makes File.OpenRead throw instead.
                            continue;
                        }
                        // Entries are named by the original FILE_NAME, so two attachments with the
                        // same name give two entries with that name.
                        using (Stream entry = zip.CreateEntry(attachment.FILE_NAME).Open())
                        using (FileStream file = File.OpenRead(GetAttachmentFile(attachment)))
                        {
                            file.CopyTo(entry);
                        }
                    }
                }
                page.Response.Clear();
                page.Response.ContentType = "application/zip";
                // A null name gives "附件.zip".
                page.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(name ?? "附件.zip", Encoding.UTF8));
                page.Response.BinaryWrite(stream.ToArray());
                page.Response.End();
            }
        }

        /// <summary>
        /// 删除附件文件及其记录
        /// </summary>
        /// <param name="fileId">附件ID</param>
        public static void DeleteAttachment(string fileId)
        {
            bllAttachment bll = new bllAttachment();
            DMS_ATTACHMENT attachment = bll.GetOne(fileId);
            if (attachment == null)
            {
                return;
            }
            string file = GetAttachmentFile(attachment);
            // A file already missing from disk does not stop the row from being deleted.
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            bll.Delete(fileId);
        }

        private static string GetAttachmentFile(DMS_ATTACHMENT attachment)
        {
            // For example, FILE_PATH "DMS/Attachments/7/x", FILE_ID "abc" and FILE_NAME "a.txt"
            // give <root>/DMS/Attachments/7/x/abc.txt.
            return GetAttachmentUploadPath(attachment.FILE_PATH, false) + "/" + attachment.FILE_ID + Path.GetExtension(attachment.FILE_NAME);
        }
    }
}
