/*
 * Drives the main public-document browser: a folder tree, a data view of the opened folder's
 * children, and a toolbar whose buttons are shown or hidden by the user's power. The first load
 * creates the root record when it is missing and the ADMIN account is signed in, then fills the
 * tree. Client direct calls then load a folder's children (InitView), rebuild the tree
 * (RefreshTree), delete a document, or set buttons for a selected child (CheckChildButtons). Each
 * button pass ends in SetButtonDisable, which can only hide more buttons by role, so it has to run
 * last.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Ext.Net;
using PELTARO.MES.Site;
using PELTARO.MES.Core.Bussiness;
using PELTARO.MES.Component.Tools.DotNetUI;
using System.Collections.Generic;
using PELTARO.MES.Core.Model;
using System.Text;
using PELTARO.MES.Component.Tools.DotNetCode;
using PELTARO.MES.Core.Bussiness.DMS;

namespace DMS.PublicDocument
{
    public class DocumentDefault : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager MainResourceMgr;
        protected Ext.Net.Hidden hidParentTreeId;
        protected Ext.Net.Store Store1;
        protected Ext.Net.TreePanel treeNodeTree;
        protected Ext.Net.Panel panelTree;
        protected Ext.Net.Button btnUpLevel;
        protected Ext.Net.Button btnViewInformation;
        protected Ext.Net.Button btnEditInformation;
        protected Ext.Net.Button btnAddFolder;
        protected Ext.Net.Button btnUploadFile;
        protected Ext.Net.Button btnDownload;
        protected Ext.Net.Button btnDelete;
        protected Ext.Net.Button btnCopy;
        protected Ext.Net.Button btnMove;
        protected Ext.Net.Button btnPowerDistribute;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.DataView DocumentView;

        bllPublicDocument _bllPublicDocument = new bllPublicDocument();

        /// <summary>
        /// Formatted ID of the logged-in user; the literal "ADMIN" switches Page_Load, InitView,
        /// RefreshTree and the three button methods to their ADMIN branch, while DeleteDocument has
        /// no such branch.
        /// </summary>
        private string currentUser = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                var rootDoc = _bllPublicDocument.GetOne("DMSROOT");
                // When no root record exists, only the ADMIN account creates it through
                // InitPublicRoot and reads it again; any other user is redirected, which ends the
                // response before rootDoc is used.
                if (rootDoc == null)
                {
                    if (currentUser.Equals("ADMIN"))
                    {
                        _bllPublicDocument.InitPublicRoot();
                        rootDoc = _bllPublicDocument.GetOne("DMSROOT");
                    }
                    else
                    {
                        Response.Redirect("NoPowerAlert.aspx");
                    }
                }

                DataTable dt;
                // ADMIN gets the full folder table; any other user gets the table returned by
                // GetFolderTableWithPower for their ID.
                if (currentUser.Equals("ADMIN"))
                {
                    dt = _bllPublicDocument.GetFolderTable();
                }
                else
                {
                    dt = _bllPublicDocument.GetFolderTableWithPower(currentUser);
                }

                DocumentHelper.InitCatalog(rootDoc.OBJECT_ID, rootDoc.OBJECT_NAME, dt, this.treeNodeTree.Root);
            }
        }

        /// <summary>
        /// 根据文件夹ID得到他子文件夹
        /// </summary>
        /// <param name="folderID"></param>
        [DirectMethod]
        public void InitView(string folderID)
        {
            // Sets the toolbar for the opened folder itself before its children are bound.
            CheckParentButtons(folderID);
            DataTable dt = null;
            if (currentUser.Equals("ADMIN"))
            {
                dt = _bllPublicDocument.GetFolderChildren(folderID);
            }
            else
            {
                dt = _bllPublicDocument.GetFolderChildrenWithPower(currentUser, folderID);
            }

            // Each row becomes an anonymous record holding the four columns as strings plus an
            // empty ICON; the list is sized to the row count and bound to Store1.
            var list = new List<object>(dt.Rows.Count);

            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new
                {
                    OBJECT_ID = dr["OBJECT_ID"].ToString(),
                    OBJECT_NAME = dr["OBJECT_NAME"].ToString(),
                    OBJECT_TYPE = dr["OBJECT_TYPE"].ToString(),
                    LAST_NAME = dr["LAST_NAME"].ToString(),
                    ICON = ""
                });
            }

            Store1.DataSource = list;
            Store1.DataBind();
        }

        [DirectMethod]
        public string RefreshTree()
        {
            DMS_PUBLIC_DOCUMENT root = _bllPublicDocument.GetOne("DMSROOT");
            DataTable dt;
            if (currentUser.Equals("ADMIN"))
            {
                dt = _bllPublicDocument.GetFolderTable();
            }
            else
            {
                dt = _bllPublicDocument.GetFolderTableWithPower(currentUser);
            }

            // InitCatalog fills the tree root and returns the node collection, which is serialized
            // to JSON for the client to redraw the tree.
            NodeCollection nc = DocumentHelper.InitCatalog(root.OBJECT_ID, root.OBJECT_NAME, dt, this.treeNodeTree.Root);

            return nc.ToJson();
        }


        /// <summary>
        /// SuccessFn names the client function refreshTree, run when the call returns without an
        /// exception; the failure alerts are not exceptions, so the tree is reloaded after them
        /// too.
        /// </summary>
        [DirectMethod(SuccessFn = "refreshTree")]
        public void DeleteDocument(string documentID)
        {
            // Deleting needs a highest power of 30 on the document itself; ADMIN goes through the
            // same power lookup as any other user.
            const int MANAGING_POWER = 30;

            DMS_PUBLIC_DOCUMENT doc = _bllPublicDocument.GetOne(documentID);
            if (doc == null || doc.DELETE_FLAG == 0)
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>文档已被移动或删除！</font></br>");
            }
            else
            {
                List<DMS_POWER> listPower = _bllPublicDocument.GetUserAllPowersOfDocument(documentID, currentUser);
                decimal? power = listPower.Max(d => d.POWER_LEVEL);
                if (power == null || power < MANAGING_POWER)
                {
                    ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>您没有管理权限！</font>");
                }
                else
                {
                    // Returns the sub-entries on which the user lacks managing power; any such row
                    // blocks the whole delete and only the list is shown.
                    DataTable dt = _bllPublicDocument.GetNoAdminPowerChilren(currentUser, documentID);
                    StringBuilder noPowerInfo = new StringBuilder("<font color='red'>您不能删除该文件夹，您没有以下子目录的管理权限：</font></br>");
                    noPowerInfo.Append("</br>");
                    string displayParent = "";
                    int count = 0;
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // count rises before the check, so rows one to ten are listed and the
                            // eleventh stops the loop; nothing marks that more rows exist.
                            count++;
                            if (count > 10)
                            {
                                break;
                            }
                            // A non-empty LAST_NAME is appended after a dot, e.g. PATHNAME
                            // "Plans/Q2" with LAST_NAME "pdf" shows as "Plans/Q2.pdf"; the text is
                            // HTML-encoded because the alert renders markup.
                            if (!string.IsNullOrEmpty(dr["LAST_NAME"].ToString()))
                            {
                                displayParent = "." + dr["LAST_NAME"].ToString();
                            }
                            else
                            {
                                displayParent = "";
                            }
                            noPowerInfo.Append("<font color='red'>" + HttpUtility.HtmlEncode(dr["PATHNAME"].ToString() + displayParent) + "</font></br>");

                        }
                        ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", noPowerInfo.ToString());
                    }
                    else
                    {
                        // Reached only when no blocking sub-entry was found; the bool from
                        // DocumentHelper.DeleteDocument picks the success or failure alert.
                        if (DocumentHelper.DeleteDocument(documentID))
                        {
                            ShowMsgHelper.ShowMessageBoxAlertNoResult("成功", "<font color='green'>删除成功！</font></br>");
                        }
                        else
                        {
                            ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>删除失败！</font></br>");
                        }
                    }
                }
            }
        }

        [DirectMethod]
        public void CheckChildButtons(string documentID, string type)
        {
            // ADMIN gets only View Information and Power Distribute for any selection, with no
            // power lookup; SetButtonDisable then returns at once for ADMIN.
            if (this.currentUser.Equals("ADMIN"))
            {
                this.btnViewInformation.Hidden = false;
                this.btnEditInformation.Hidden = true;
                this.btnDownload.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnCopy.Hidden = true;
                this.btnMove.Hidden = true;
                this.btnPowerDistribute.Hidden = false;
            }
            else
            {
                List<DMS_POWER> listPower = _bllPublicDocument.GetUserAllPowersOfDocument(documentID, currentUser);
                decimal? power = listPower.Max(d => d.POWER_LEVEL);

                const int READ_POWER = 1;
                const int MANAGING_POWER = 30;
                const int DOWNLOAD_POWER = 3;

                // null means the user holds no power row on the selection, so every child button
                // is hidden.
                if (power == null)
                {
                    this.btnViewInformation.Hidden = true;
                    this.btnEditInformation.Hidden = true;
                    this.btnDownload.Hidden = true;
                    this.btnDelete.Hidden = true;
                    this.btnCopy.Hidden = true;
                    this.btnMove.Hidden = true;
                    this.btnPowerDistribute.Hidden = true;
                }
                else
                {
                    // Type "0" never offers download, copy or move, and shows View Information for
                    // any non-negative power; type "1" grades every button. For example, power 10
                    // with type "1" shows view (1 or more) and download (3 or more) but hides
                    // edit, delete, copy, move and distribute (below 30). Any other type hides all
                    // of them.
                    if (type.Equals("0"))
                    {
                        this.btnViewInformation.Hidden = power < 0;
                        this.btnEditInformation.Hidden = power < MANAGING_POWER;
                        this.btnDownload.Hidden = true;
                        this.btnDelete.Hidden = power < MANAGING_POWER;
                        this.btnCopy.Hidden = true;
                        this.btnMove.Hidden = true;
                        this.btnPowerDistribute.Hidden = power < MANAGING_POWER;
                    }
                    else if (type.Equals("1"))
                    {
                        this.btnViewInformation.Hidden = power < READ_POWER;
                        this.btnEditInformation.Hidden = power < MANAGING_POWER;
                        this.btnDownload.Hidden = power < DOWNLOAD_POWER;
                        this.btnDelete.Hidden = power < MANAGING_POWER;
                        this.btnCopy.Hidden = power < MANAGING_POWER;
                        this.btnMove.Hidden = power < MANAGING_POWER;
                        this.btnPowerDistribute.Hidden = power < MANAGING_POWER;
                    }
                    else
                    {
                        this.btnViewInformation.Hidden = true;
                        this.btnEditInformation.Hidden = true;
                        this.btnDownload.Hidden = true;
                        this.btnDelete.Hidden = true;
                        this.btnCopy.Hidden = true;
                        this.btnMove.Hidden = true;
                        this.btnPowerDistribute.Hidden = true;
                    }
                }
            }
            SetButtonDisable();
        }

        /// <summary>
        /// Sets the toolbar for the folder being opened: only Add Folder and Upload File depend on
        /// power, the selection buttons are hidden, and btnUpLevel is not touched.
        /// </summary>
        private void CheckParentButtons(string documentID)
        {
            //权限级别，READ(1)，WRITE(10)，CREATE(20)，MANAGING(30)
            const int CREATE_POWER = 20;
            const int WRITE_POWER = 10;

            // ADMIN can only add folders in this state; upload stays hidden.
            if (this.currentUser.Equals("ADMIN"))
            {
                this.btnViewInformation.Hidden = true;
                this.btnEditInformation.Hidden = true;
                this.btnAddFolder.Hidden = false;
                this.btnUploadFile.Hidden = true;
                this.btnDownload.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnCopy.Hidden = true;
                this.btnMove.Hidden = true;
                this.btnPowerDistribute.Hidden = true;
            }
            else
            {
                List<DMS_POWER> listPower = _bllPublicDocument.GetUserAllPowersOfDocument(documentID, currentUser);
                decimal? power = listPower.Max(d => d.POWER_LEVEL);

                if (power == null)
                {
                    this.btnViewInformation.Hidden = true;
                    this.btnEditInformation.Hidden = true;
                    this.btnAddFolder.Hidden = true;
                    this.btnUploadFile.Hidden = true;
                    this.btnDownload.Hidden = true;
                    this.btnDelete.Hidden = true;
                    this.btnCopy.Hidden = true;
                    this.btnMove.Hidden = true;
                    this.btnPowerDistribute.Hidden = true;
                }
                else
                {
                    // With power 15, for example, Upload File shows (10 or more) and Add Folder
                    // stays hidden (below 20).
                    this.btnViewInformation.Hidden = true;
                    this.btnEditInformation.Hidden = true;
                    this.btnAddFolder.Hidden = power < CREATE_POWER;
                    this.btnUploadFile.Hidden = power < WRITE_POWER;
                    this.btnDownload.Hidden = true;
                    this.btnDelete.Hidden = true;
                    this.btnCopy.Hidden = true;
                    this.btnMove.Hidden = true;
                    this.btnPowerDistribute.Hidden = true;
                }
            }
            SetButtonDisable();
        }

        /// <summary>
        /// Runs after a power-based pass and only hides buttons: a user holding neither of the two
        /// named roles loses edit, add folder, delete, copy, move and power distribute, while view,
        /// download and upload keep the state the power pass gave them.
        /// </summary>
        public void SetButtonDisable()
        {
            if (currentUser.Equals("ADMIN"))
            {
                return;
            }

            bool flag = false;
            bllUserRole bll = new bllUserRole();

            DataTable dtPowers = bll.getUserRole(currentUser);
            // Role names are compared as exact strings, and the first match ends the scan.
            foreach (DataRow dr in dtPowers.Rows)
            {
                if (dr["ROLE_NAME"].ToString() == "系统管理员" || dr["ROLE_NAME"].ToString() == "文档管理员")
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {

                this.btnEditInformation.Hidden = true;
                this.btnAddFolder.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnCopy.Hidden = true;
                this.btnMove.Hidden = true;
                this.btnPowerDistribute.Hidden = true;

            }
        }
    }
}
