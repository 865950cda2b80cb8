/*
 * Static helpers for a document library whose rows form a tree through OBJECT_ID and
 * PARENT_OBJECT_ID. InitCatalog and CreateNodeTreeList turn such a DataTable into Ext.Net tree
 * nodes, and GetFilesByUser walks the same kind of table to collect matching file rows. MoveFile,
 * CopyFile and DeleteDocument each pair a bllPublicDocument change with a disk change and find
 * folders through GetPublicUploadPath. A file sits in its parent's folder under the name OBJECT_ID
 * followed by LAST_NAME.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using DataView = System.Data.DataView;
using Ext.Net;
using System.IO;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Component.Tools.DotNetCode;

namespace DMS
{
  public class DocumentHelper
  {
    /// <summary>
    /// Fixed segment that GetPublicUploadPath places between the virtual DMS root and a document's
    /// folder path.
    /// </summary>
    public static readonly string PublicDocumentsRoot = "DMS/PublicDocuments";

    /// <summary>
    /// Adds one expanded root node to nodeCollection, creating the collection when null is passed.
    /// It then fills the root from rows whose PARENT_OBJECT_ID equals rootNodeID and returns the
    /// same collection.
    /// </summary>
    public static NodeCollection InitCatalog(string rootNodeID, string rootNodeText, DataTable documentTable, NodeCollection nodeCollection)
    {
      if (nodeCollection == null)
      {
        nodeCollection = new NodeCollection();
      }
      Node root = new Node();
      root.NodeID = rootNodeID;
      root.Text = rootNodeText;
      root.Expanded = true;
      root.Icon = Icon.FolderWrench;
      nodeCollection.Add(root);
      CreateNodeTreeList(documentTable, root, root.NodeID, 0);
      return nodeCollection;
    }

    /// <summary>
    /// Adds a child for each row under strRootValue, with OBJECT_NAME as text, OBJECT_ID as id and
    /// OBJECT_TYPE as a raw custom attribute, then descends into it. Rows A under ROOT and B under
    /// A give ROOT &gt; A &gt; B, with A collapsed and B a leaf.
    /// </summary>
    public static void CreateNodeTreeList(DataTable dt, Node root, string strRootValue, int intDepth)
    {
      DataView view = new DataView(dt);
      view.RowFilter = "PARENT_OBJECT_ID= '" + strRootValue + "'";
      intDepth = intDepth + 1;
      foreach (DataRowView drv in view)
      {
        Node myNode = new Node();
        myNode.Text = drv["OBJECT_NAME"].ToString();
        myNode.NodeID = drv["OBJECT_ID"].ToString();
        myNode.Icon = Icon.FolderWrench;
        myNode.CustomAttributes.Add(new ConfigItem("OBJECT_TYPE", drv["OBJECT_TYPE"].ToString(), ParameterMode.Raw));
        root.Children.Add(myNode);

        // The filter is switched to the new node's children only to count them: a count of zero
        // makes the node a leaf, otherwise the recursion builds its subtree from a fresh view.
        view.RowFilter = "PARENT_OBJECT_ID = '" + myNode.NodeID + "'";
        if (view.Count == 0)
        {
          myNode.Leaf = true;
        }
        else
        {
          myNode.Expanded = false;
          CreateNodeTreeList(dt, myNode, drv["OBJECT_ID"].ToString(), intDepth);
        }
      }
    }

    /// <summary>
    /// 获取我的文档中当前用户上传的文档
    /// </summary>
    /// <param name="documentTable"></param>
    /// <returns></returns>
    public static DataTable GetFilesByUser(DataTable documentTable)
    {
      // Clone copies only the columns, so the result starts empty with the same schema before
      // QueryFiles fills it from the DMSROOT parent down.
      DataTable outTable = documentTable.Clone();
      QueryFiles(documentTable, "DMSROOT", outTable);
      return outTable;
    }

    /// <summary>
    /// Appends each row under rootValue whose OBJECT_TYPE, DELETE_FLAG and HASPOWER all read "1".
    /// It then recurses with that row's OBJECT_ID as the next parent, so nested folders are
    /// searched too.
    /// </summary>
    private static void QueryFiles(DataTable documentTable, string rootValue, DataTable outTable)
    {
      DataView view = new DataView(documentTable);
      view.RowFilter = "PARENT_OBJECT_ID= '" + rootValue + "' AND DELETE_FLAG=1";
      foreach (DataRowView drv in view)
      {
        if(drv["OBJECT_TYPE"].ToString().Equals("1")
          && drv["DELETE_FLAG"].ToString().Equals("1")
          && drv["HASPOWER"].ToString().Equals("1"))
        {
          // A row owned by documentTable cannot be added to outTable, so a new row is created
          // there and filled with a copy of the values.
          DataRow dr=outTable.NewRow();
          dr.ItemArray=(object[])drv.Row.ItemArray.Clone();
          outTable.Rows.Add(dr);
        }
        view.RowFilter = "PARENT_OBJECT_ID= '" + rootValue + "' AND DELETE_FLAG=1";
        if (view.Count == 0)
        {
        }
        else
        {
          QueryFiles(documentTable, drv["OBJECT_ID"].ToString(), outTable);
        }
      }
    }

    /// <summary>
    /// 转换用户ID
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    public static string FormatUserID(string userID)
    {
      // Upper-cases only the admin id, matched without regard to case: "Admin" gives "ADMIN" while
      // "bob" comes back unchanged. A null userID throws at ToUpper.
      if (userID.ToUpper().Equals("ADMIN"))
      {
        return "ADMIN";
      }
      else
      {
        return userID;
      }
    }

    /// <summary>
    /// 移动剪切文件
    /// </summary>
    /// <param name="documentID"></param>
    /// <param name="targetDocumentID"></param>
    /// <param name="createUser"></param>
    /// <returns></returns>
    public static bool MoveFile(string documentID, string targetDocumentID, string createUser)
    {
      // model supplies the stored values, including the old PARENT_OBJECT_ID used for the source
      // path, while modelPDocument is the record that is edited and saved.
      bllPublicDocument pbllPublicDocument = new bllPublicDocument();
      DMS_PUBLIC_DOCUMENT modelPDocument = pbllPublicDocument.GetOne(documentID);
      DMS_PUBLIC_DOCUMENT model = pbllPublicDocument.GetOne(documentID);
      string namePath = pbllPublicDocument.GetDocumentNamePath(documentID);
      decimal? seqNo = pbllPublicDocument.GetFolderChildrenMaxSeqNo(targetDocumentID);
      bool result = false;

      //绑定pdm对象
      #region 绑定pdm对象
      modelPDocument.OBJECT_ID = model.OBJECT_ID;
      modelPDocument.OBJECT_NAME = model.OBJECT_NAME;
      modelPDocument.PARENT_OBJECT_ID = targetDocumentID;
      modelPDocument.OBJECT_TYPE = model.OBJECT_TYPE;
      modelPDocument.TOPIC_NAME = model.TOPIC_NAME;
      modelPDocument.SUMMARY = model.SUMMARY;
      modelPDocument.LAST_NAME = model.LAST_NAME;
      modelPDocument.FILE_SIZE = model.FILE_SIZE;
      // Places the document after the target folder's existing children: a maximum SEQ_NO of 4
      // gives 5, and a null maximum stays null because ++ on a null decimal? yields null.
      modelPDocument.SEQ_NO = ++seqNo;
      modelPDocument.REMARK = model.REMARK;
      modelPDocument.DELETE_FLAG = model.DELETE_FLAG;
      modelPDocument.CREATE_USER = model.CREATE_USER;
      modelPDocument.CREATE_DATE = model.CREATE_DATE;
      modelPDocument.MODIFY_USER = createUser;
      modelPDocument.MODIFY_DATE = DateTime.Now;
      #endregion
      //移动文件
      bool resultCopy = false;
      // The source is the stored file in the old parent's folder; the target is only the new
      // parent's folder, which is created when missing.
      string sourceFile = GetPublicUploadPath(model.PARENT_OBJECT_ID, true)
        +"/" + model.OBJECT_ID + model.LAST_NAME;
      string targetFile = GetPublicUploadPath(modelPDocument.PARENT_OBJECT_ID,true);
      try
      {
        // A failed move is rethrown, so neither the record update nor the log entry happens.
        PELTARO.MES.Component.Tools.DotNetFile.DirFileHelper.Move(sourceFile, targetFile);
        resultCopy = true;
      }
      catch (Exception errorMsg)
      {
        throw errorMsg;
      }
      //移动文档库
      if (resultCopy)
      {
        // The record changes only after the move has succeeded, and log code 102 is written only
        // when Update returns true.
        result = pbllPublicDocument.Update(modelPDocument);
      }
      //写日志
      if (result)
      {
        PELTARO.MES.Site.PageBase.WriteLog("DMS", "DocumentDefault.aspx", 102, "移动：" + namePath);
      }
      return result;
    }

    /// <summary>
    /// 复制文件
    /// </summary>
    /// <param name="documentID"></param>
    /// <param name="targetDocumentID"></param>
    /// <param name="createUser"></param>
    /// <returns></returns>
    public static bool CopyFile(string documentID, string targetDocumentID, string createUser)
    {
      // Levels compared against the target folder's DMS_POWER rows to choose which grants the copy
      // inherits.
      int PowerDefault = 30;
      int PowerManage = 20;
      int PowerDown = 10;

      bllPublicDocument pbllPublicDocument = new bllPublicDocument();
      DMS_PUBLIC_DOCUMENT model = pbllPublicDocument.GetOne(documentID);
      DMS_PUBLIC_DOCUMENT modelPDocument = pbllPublicDocument.GetOne(documentID);
      List<DMS_POWER> listPowers = new List<DMS_POWER>();
      // The copy gets a new GUID, so its disk file gets a new name. It is re-parented to
      // targetDocumentID, with createUser as creator and the modify fields cleared.
      modelPDocument.OBJECT_ID = CommonHelper.GetGuid;
      modelPDocument.OBJECT_NAME = model.OBJECT_NAME;
      modelPDocument.PARENT_OBJECT_ID = targetDocumentID;
      modelPDocument.OBJECT_TYPE = model.OBJECT_TYPE;
      modelPDocument.TOPIC_NAME = model.TOPIC_NAME;
      modelPDocument.SUMMARY = model.SUMMARY;
      modelPDocument.LAST_NAME = model.LAST_NAME;
      modelPDocument.FILE_SIZE = model.FILE_SIZE;
      modelPDocument.SEQ_NO = model.SEQ_NO;
      modelPDocument.REMARK = model.REMARK;
      modelPDocument.DELETE_FLAG = model.DELETE_FLAG;
      modelPDocument.CREATE_USER = createUser;
      modelPDocument.CREATE_DATE = DateTime.Now;
      modelPDocument.MODIFY_USER = null;
      modelPDocument.MODIFY_DATE = null;
      //权限取得
      List<DMS_POWER> list = pbllPublicDocument.GetPowers(targetDocumentID);
      // Only grants at PowerManage, PowerDown or a null level are copied; the caller's own
      // PowerDefault grant and any other level are skipped. So levels 20, null, 10 and 30 copy the
      // first three.
      foreach (DMS_POWER item in list)
      {
        //如果是自已排除
        if (item.USER_ID == createUser && item.POWER_LEVEL == PowerDefault)
        {
          continue;
        }
        //非自己的被授予权限才可以复制
        if (item.POWER_LEVEL == PowerManage || item.POWER_LEVEL == null ||
            item.POWER_LEVEL == PowerDown)
        {
          DMS_POWER modelP = new DMS_POWER();
          modelP.P_ID = CommonHelper.GetGuid;
          modelP.OBJECT_ID = modelPDocument.OBJECT_ID;
          modelP.USER_ID = item.USER_ID;
          modelP.USER_TYPE = item.USER_TYPE;
          modelP.POWER_LEVEL = item.POWER_LEVEL;
          modelP.SEQ_NO = item.SEQ_NO;
          modelP.CREATE_USER = createUser;
          modelP.CREATE_DATE = DateTime.Now;
          listPowers.Add(modelP);
        }
      }
      //给上传文档所在目录的创建人对文档的创建人授予权限
      decimal? powerMax = listPowers.Max(d => d.SEQ_NO);
      // The creator's PowerDefault grant gets a SEQ_NO one past the largest inherited one:
      // inherited values 2 and 5 give 6. With no inherited values the result is 0, since Max over
      // an empty decimal? sequence is null.
      listPowers.Add(
        new DMS_POWER()
        {
          P_ID = CommonHelper.GetGuid,
          OBJECT_ID = modelPDocument.OBJECT_ID,
          USER_ID = createUser,
          USER_TYPE = 1,
          POWER_LEVEL = PowerDefault,
          SEQ_NO = powerMax == null ? 0 : ++powerMax,
          CREATE_USER = createUser,
          CREATE_DATE = DateTime.Now
        });
      //文件复制
      bool resultCopy=false;
      string sourceFile = GetPublicUploadPath(model.PARENT_OBJECT_ID, true)
        + "/" + model.OBJECT_ID + model.LAST_NAME;
      string targetFile = GetPublicUploadPath(modelPDocument.PARENT_OBJECT_ID, true)
        + "/" + modelPDocument.OBJECT_ID + modelPDocument.LAST_NAME;
      // The record and its grants are added only when the overwriting file copy returns true;
      // otherwise the method returns false.
      if (PELTARO.MES.Component.Tools.DotNetFile.FileHelper.CopyFile(sourceFile, targetFile, true))
      {
        resultCopy = pbllPublicDocument.Add(modelPDocument, listPowers);
      }
      
      return resultCopy;
    }

    /// <summary>
    /// 删除文档
    /// </summary>
    /// <param name="documentID"></param>
    /// <returns></returns>
    public static bool DeleteDocument(string documentID)
    {
      // The namePath used for the log is read before the record is deleted.
      bllPublicDocument pbllPublicDocument = new bllPublicDocument();
      DMS_PUBLIC_DOCUMENT model = pbllPublicDocument.GetOne(documentID);
      bool result = false;
      string filePath = "";
      string namePath = pbllPublicDocument.GetDocumentNamePath(documentID);
      // Type 1 is a single file in its parent's folder. The disk file is removed only after
      // CompleteDelete succeeds, and a file that is already absent still counts as success.
      if (model.OBJECT_TYPE == 1)
      {
        filePath = GetPublicUploadPath(model.PARENT_OBJECT_ID, true)
                     + "/" + model.OBJECT_ID + model.LAST_NAME;
        if (pbllPublicDocument.CompleteDelete(new DMS_PUBLIC_DOCUMENT() { OBJECT_ID = documentID }))
        {
          if (File.Exists(filePath))
          {
            File.Delete(filePath);
          }
          result = true;
        }
      }
      // Type 0 is a folder: its own directory, resolved from OBJECT_ID, is deleted recursively
      // after the record delete. Any other type leaves result false and writes no log.
      if (model.OBJECT_TYPE == 0)
      {
        filePath = GetPublicUploadPath(model.OBJECT_ID, true);
        if (pbllPublicDocument.CompleteDelete(new DMS_PUBLIC_DOCUMENT() { OBJECT_ID = documentID }))
        {
          if (Directory.Exists(filePath))
          {
            Directory.Delete(filePath, true);
          }
          result = true;
        }
      }
      if (result)
      {
        PELTARO.MES.Site.PageBase.WriteLog("DMS", "DocumentDefault.aspx", 103, "删除：" + namePath);
      }
      return result;
    }
    
    /// <summary>
    /// 计算文件大小
    /// </summary>
    /// <param name="Size"></param>
    /// <returns></returns>
    public static string CountSize(long Size)
    {
      // Formats a byte count with two decimals at 1024-based thresholds: 500 gives "500.00 Byte",
      // 1536 gives "1.50 KB" and 3221225472 gives "3.00 GB". Negative counts fall into the Byte
      // branch.
      string m_strSize = "";
      long FactSize = 0;
      FactSize = Size;
      if (FactSize < 1024.00)
        m_strSize = FactSize.ToString("F2") + " Byte";
      else if (FactSize >= 1024.00 && FactSize < 1048576)
        m_strSize = (FactSize / 1024.00).ToString("F2") + " KB";
      else if (FactSize >= 1048576 && FactSize < 1073741824)
        m_strSize = (FactSize / 1024.00 / 1024.00).ToString("F2") + " MB";
      else if (FactSize >= 1073741824)
        m_strSize = (FactSize / 1024.00 / 1024.00 / 1024.00).ToString("F2") + " GB";
      return m_strSize;
    }

    /// <summary>
    /// Returns the file's length in bytes, or 0 when no file exists at sFullName.
    /// </summary>
    public static long GetFileSize(string sFullName)
    {
      long lSize = 0;
      if (File.Exists(sFullName))
        lSize = new FileInfo(sFullName).Length;
      return lSize;
    }

    /// <summary>
    /// 获取上传文件路径
    /// </summary>
    /// <param name="parentDocumentID"></param>
    /// <param name="isCreate"></param>
    /// <returns></returns>
    public static string GetPublicUploadPath(string parentDocumentID, bool isCreate)
    {
      // Maps the folder path from GetDocumentPath to an absolute server path under
      // ~/<VirtualDMSFileRoot>/DMS/PublicDocuments, creating the directory when isCreate is true.
      // It returns an empty string when the setting is absent and null when the directory cannot
      // be created.
      bllPublicDocument bll = new bllPublicDocument();
      string folderPath = bll.GetDocumentPath(parentDocumentID);
      string uploadFilePath = "";
      string virtualDir = "";
      // MapPath is reached through HttpContext.Current, so this branch needs an active request.
      if (System.Configuration.ConfigurationManager.AppSettings["VirtualDMSFileRoot"] != null)
      {
        virtualDir = System.Configuration.ConfigurationManager.AppSettings["VirtualDMSFileRoot"];
        //文档上传目录
        uploadFilePath = System.Web.HttpContext.Current.Server.MapPath("~/" + virtualDir + "/" + PublicDocumentsRoot + "/" + folderPath);
      }
      try
      {
        if (!string.IsNullOrEmpty(uploadFilePath) && !Directory.Exists(uploadFilePath) && isCreate)
          Directory.CreateDirectory(uploadFilePath);
        return uploadFilePath;
      }
      catch (Exception)
      {
        return null;
      }
      finally
      {

      }

    }
  }
}
