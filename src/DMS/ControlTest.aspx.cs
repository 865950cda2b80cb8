/*
 * Lists attachments for the object and type held by the wcAttachmentUploader control, and lets the
 * user download or delete the selected grid rows. Both downloads and deletes are handed to
 * FileHelper, using the grid rows' record ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace DMS
{
  public partial class ControlTest : System.Web.UI.Page
  {
    private PELTARO.MES.Core.Bussiness.DMS.bllAttachment _bllAttachment = new PELTARO.MES.Core.Bussiness.DMS.bllAttachment();
    private int type = 1;
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void BindAttachment(object sender, Ext.Net.StoreReadDataEventArgs e)
    {
      sreAttachment.DataSource = _bllAttachment.GetTables(wcAttachmentUploader.ObjectID, wcAttachmentUploader.Type);
      sreAttachment.DataBind();
    }
    protected void DownLoad(object sender, EventArgs e)
    {
      Ext.Net.RowSelectionModel sm = gpnlAttachment.SelectionModel.Primary as Ext.Net.RowSelectionModel;
      // With no selection nothing happens; one row downloads that attachment directly, while
      // several are passed as a list of ids to DownLoadAttachmentsPackage.
      if (sm.SelectedRows.Count > 0)
      {
        if (sm.SelectedRows.Count > 1)
        {
          List<string> fileIDs = (sm.SelectedRows.Select(m => m.RecordID)).ToList();//保存于客户端的主键id的集合
          PELTARO.MES.Site.UserControls.FileHelper.DownLoadAttachmentsPackage(null, fileIDs, this.Page);
        }
        else
        {
          PELTARO.MES.Site.UserControls.FileHelper.DownLoadAttachment(sm.SelectedRows[0].RecordID, this.Page);
        }
      }
    }

    /// <summary>
    /// Callable from client script through Ext.Net; deletes every selected attachment, then reloads
    /// the store so the grid drops the removed rows.
    /// </summary>
    [Ext.Net.DirectMethod]
    public void DeleteAttachment()
    {
      Ext.Net.RowSelectionModel sm = gpnlAttachment.SelectionModel.Primary as Ext.Net.RowSelectionModel;
      int count = sm.SelectedRows.Count;
      foreach (var item in sm.SelectedRows)
      {
        PELTARO.MES.Site.UserControls.FileHelper.DeleteAttachment(item.RecordID);
      }
      gpnlAttachment.GetStore().Reload();
    }

    
  }
}
