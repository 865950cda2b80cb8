/*
 * Lists the current user's deleted documents in a grid and restores the selected ones. On a first
 * load Page_Load reloads sreDocument, and the store read handler BindData fills it from
 * GetDeletedDocumentsByUserID. Recovery sets each selected row back to normal and reloads the
 * store so the grid shows the list again.
 */
using System;
using Ext.Net;

namespace DMS.PublicDocument
{
    public partial class DocumentRecycle : PELTARO.MES.Site.PageBase
    {
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();
        private string currentUser = new LoginUserInfo().UserID;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                this.sreDocument.Reload();
            }
        }

        protected void BindData(object sender, StoreReadDataEventArgs e)
        {
            sreDocument.DataSource = _bllPublicDocument.GetDeletedDocumentsByUserID(currentUser);
            sreDocument.DataBind();
        }

        [DirectMethod]
        public void Recovery()
        {
            RowSelectionModel model = this.gpnlDocument.SelectionModel.Primary as RowSelectionModel;

            foreach (SelectedRow row in model.SelectedRows)
            {
                // Each selected row's RecordID is passed as the document ID, along with the
                // current user.
                this._bllPublicDocument.SetNormal(row.RecordID, currentUser);
            }

            this.sreDocument.Reload();
        }
    }
}
