/*
 * Accepts posted files and records each non-empty one as a WIS_productfile row tied to the
 * objectId, version, isDefault and typeid request values. Each file is stored in a per-day folder
 * under FileHelper.ArchivesRoot. The row keeps that relative folder in path, and the file on disk
 * is named after the row's pf_id.
 */
using System;
using System.Web;
using System.Web.UI;
using PELTARO.MES.Site.UserControls;
using PELTARO.MES.Core.Bussiness;
using System.IO;
using System.Web.UI.WebControls;

namespace DMS
{
  public partial class ArchivesUploadHandler : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
     
      PELTARO.MES.Core.Bussiness.bllArchives bllArchive=new PELTARO.MES.Core.Bussiness.bllArchives();
      //获取页面参数
      string objectId = Request["objectId"];
      string version = Request["version"];
      string isDefault = Request["isDefault"];
      string typeid = Request["typeid"];

      Response.CacheControl = "no-cache";
      string value = Request["value"];
      if (this.Page.Request.Files.Count > 0)
      {           
        //如果大于１个文件
        for (int i = 0; i < this.Page.Request.Files.Count; i++)
        {
          System.Web.HttpPostedFile file = this.Page.Request.Files[i];
          if (file.ContentLength>0)
          {
            PELTARO.MES.Core.Model.WIS_productfile wpFile = new PELTARO.MES.Core.Model.WIS_productfile();
            wpFile.material_id = objectId;
            // int.Parse throws on a missing or non-numeric isDefault or typeid, which ends the
            // request before the remaining files are handled.
            wpFile.isdefault = int.Parse(isDefault);
            wpFile.version = version;
            wpFile.typeid = int.Parse(typeid);
            wpFile.update_time = DateTime.Now;
            wpFile.update_userid= (new PELTARO.MES.Site.PageBase.LoginUserInfo()).UserID; 
            
            //1.保存文件属性
            string strFileExtension = Path.GetExtension(file.FileName);

            //2.保存文件
            string datestr = DateTime.Now.ToString("yyyyMMdd");

            // The yyyyMMdd folder groups all uploads from one day in one directory.
            string strSaveDir = FileHelper.ArchivesRoot + "/" + datestr ;

            //绝对路径==服务器绝对路径,没有斜杠结尾
            string fileuploadpath = FileHelper.GetArchivesUploadPath(strSaveDir, true);
            wpFile.path = strSaveDir;

            //3.保存属性信息
            bllArchive.Add(wpFile);
            // Add runs before SaveAs, and the saved name is pf_id as read after Add, with no
            // extension, so the disk name follows the stored row.
            file.SaveAs(fileuploadpath + "/" + wpFile.pf_id.ToString());
          }         
        }
      }
    }
  }
}
