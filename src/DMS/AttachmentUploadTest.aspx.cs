/*
 * Uploads files as attachments of the fixed object "test" with type 1, lists them in a grid and
 * sends a selected one back for download. Page_Load sets rootDir from the DMSFileRoot setting when
 * that directory exists, and falls back to C: otherwise. Load runs before postback events, so the
 * upload, binding and download handlers all resolve paths through GetDir against that root.
 * Records store only the relative type/date folder, which DownLoad joins back onto rootDir.
 */
using System;
using System.Web;
using System.Web.UI;
using PELTARO.MES.Core.Bussiness.DMS;
using System.IO;
using PELTARO.MES.Component.Tools.DotNetCode;
using System.Configuration;

namespace DMS
{
  public partial class AttachmentUploadTest : PELTARO.MES.Site.PageBase
  {
    private bllAttachment _bllAttachment = new bllAttachment();
    private string rootDir = "";
    private int type = 1;
    protected void Page_Load(object sender, EventArgs e)
    {
       
      string strAttachmentsDir = "";
      if (ConfigurationManager.AppSettings["DMSFileRoot"] != null
        && Directory.Exists(ConfigurationManager.AppSettings["DMSFileRoot"]))
      {
        strAttachmentsDir = ConfigurationManager.AppSettings["DMSFileRoot"];
      }
      else
      {
        strAttachmentsDir = "C:";
      }
      rootDir = strAttachmentsDir + "/DMS/AllFiles/Attachments";
    }

    /// <summary>
    /// Saves the file as &lt;GUID&gt;&lt;extension&gt; under rootDir/1/&lt;yyyyMMdd&gt; and adds
    /// the record only after the save. If GetDir fails, a failure notice is shown and nothing is
    /// stored.
    /// </summary>
    protected void MultiUpload1_FileUpload(object sender, Ext.Net.FileUploadEventArgs e)
    {
      System.Web.HttpPostedFile file = e.PostedFile;
      PELTARO.MES.Core.Model.DMS_ATTACHMENT attachment = new PELTARO.MES.Core.Model.DMS_ATTACHMENT();
      attachment.OBJECT_ID = "test";
      attachment.OBJECT_TYPE = type;
      attachment.FILE_NAME = file.FileName;
      attachment.FILE_ID = CommonHelper.GetGuid;
      attachment.UPLOAD_DATE = DateTime.Now;
      attachment.UPLOAD_USER = (new LoginUserInfo()).UserID;

      //1.保存文件
      string datestr = DateTime.Now.ToString("yyyyMMdd");
      string strSaveDir = type.ToString() + "/" + datestr;

      //绝对路径==服务器绝对路径,没有斜杠结尾
      string fileuploadpath = GetDir(strSaveDir);

      string strFileExtension = Path.GetExtension(attachment.FILE_NAME);
      if (string.IsNullOrEmpty(fileuploadpath))
      {
        Ext.Net.X.Msg.Notify("失败", "<font color='red'>目录不存在！文件名： " + e.FileName + "</font>").Show();
        return;
      }
      else
      {
        file.SaveAs(fileuploadpath + "/" + attachment.FILE_ID + strFileExtension);
        attachment.FILE_PATH = strSaveDir;
        _bllAttachment.Add(attachment);
        Ext.Net.X.Msg.Notify("成功", "<font color='green'>文件上传成功。文件名： " + e.FileName + "</font>").Show();
      }
    }

    /// <summary>
    /// 获取文件夹目录
    /// </summary>
    /// <param name="subPath">子目录</param>
    /// <returns></returns>
    private string GetDir(string subPath)
    {
      // Creates the folder when it is missing and returns its path; any exception, such as a
      // refused CreateDirectory, makes the method return null.
      string targetPath = rootDir + "/" + subPath;
      try
      {
        if (!Directory.Exists(targetPath))
          Directory.CreateDirectory(targetPath);
        return targetPath;
      }
        catch(Exception)
        {
          return null;
        }
      finally
      {
      }
    }

    protected void BindAttachment(object sender, Ext.Net.StoreReadDataEventArgs e)
    {
      // Grid rows are read for the same fixed object id and type that the upload handler writes.
      sreAttachment.DataSource = _bllAttachment.GetTables("test", type);
      sreAttachment.DataBind();
    }

    /// <summary>
    /// Rebuilds the path as GetDir(FILE_PATH)/FILE_ID plus extension, reads the whole file and
    /// writes it as an attachment named by the URL-encoded original name. Response.End stops the
    /// request, so only the first selected row is sent.
    /// </summary>
    public void DownLoad(object sender, EventArgs e)
    {
      Ext.Net.RowSelectionModel sm = gpnlAttachment.SelectionModel.Primary as Ext.Net.RowSelectionModel;
      foreach (Ext.Net.SelectedRow row in sm.SelectedRows)
      {
        PELTARO.MES.Core.Model.DMS_ATTACHMENT attachment = _bllAttachment.GetOne(row.RecordID);
        string strFileExtension = Path.GetExtension(attachment.FILE_NAME);
        string filePath = GetDir(attachment.FILE_PATH) + "/" + attachment.FILE_ID + strFileExtension;
        using (FileStream fs = new FileStream(filePath, FileMode.Open))
        {
          byte[] bytes = new byte[(int)fs.Length];
          fs.Read(bytes, 0, bytes.Length);
          fs.Close();
          Response.ContentType = "application/octet-stream";
          Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(attachment.FILE_NAME, System.Text.Encoding.UTF8));
          Response.BinaryWrite(bytes);
          Response.Flush();
          Response.End();
        }
      }
    }
  }
}
