/*
 * Runs a filtered document search for the signed-in user and shows the resulting rows in the
 * sreDocument store. The browser calls GetResultByFilter as an Ext.Net direct method. It reads
 * each filter text box, keeps the boxes that have text, and passes their keys and values as two
 * parallel lists to bllPublicDocument.GetFileTableWithPower along with the user ID. The returned
 * DataTable is bound straight to the store, so the grid shows whatever that call returns, with no
 * further filtering here. Page_Load does no work on either the first load or an Ajax request.
 */
using System;
using Ext.Net;
using System.Collections;
using System.Web.UI;
using System.Data;

namespace DMS.PublicDocument
{
    public partial class DocumentQuery : PELTARO.MES.Site.PageBase
    {
        /// <summary>
        /// Business object for public documents, created with each page instance and used for the
        /// single query call.
        /// </summary>
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();
        /// <summary>
        /// Read once when the page instance is built, so each request uses the ID of the user
        /// signed in for that request, passed on exactly as LoginUserInfo returns it.
        /// </summary>
        private string currentUser = new LoginUserInfo().UserID;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {

            }
        }

        /// <summary>
        /// Invoked from the browser through Ext.Net rather than by a postback event; its only
        /// output is the rebinding of sreDocument.
        /// </summary>
        [DirectMethod]
        public void GetResultByFilter()
        {
            // filterField and filterValue stay in step: entry i of one pairs with entry i of the
            // other, because each block below adds to both lists or to neither. With the file name
            // box set to abc and A3 set to x, the lists end as [tfdFileName.Name, A3] and [abc,
            // x]. With every box empty, both lists are empty and the query still runs.
            ArrayList filterField = new ArrayList();
            ArrayList filterValue = new ArrayList();
            // Null and empty text are both skipped, so a blank box adds no condition. Text made
            // only of spaces is not empty, so it is passed on as a condition.
            if (!string.IsNullOrEmpty(tfdFileName.Text))
            {
                // The five general boxes send their Name property as the key, while the A, B and C
                // boxes below send their ID. The key for each filter therefore depends on which
                // property the markup sets.
                filterField.Add(tfdFileName.Name);
                filterValue.Add(tfdFileName.Text);
            }
            if (!string.IsNullOrEmpty(tfdTopic.Text))
            {
                filterField.Add(tfdTopic.Name);
                filterValue.Add(tfdTopic.Text);
            }
            if (!string.IsNullOrEmpty(tfdSummary.Text))
            {
                filterField.Add(tfdSummary.Name);
                filterValue.Add(tfdSummary.Text);
            }
            if (!string.IsNullOrEmpty(tfdLastName.Text))
            {
                filterField.Add(tfdLastName.Name);
                filterValue.Add(tfdLastName.Text);
            }
            if (!string.IsNullOrEmpty(tfdCreateUser.Text))
            {
                filterField.Add(tfdCreateUser.Name);
                filterValue.Add(tfdCreateUser.Text);
            }
            // A1 to A17 follow the same pattern, each keyed by its control ID, so the key for A1
            // is the text A1.
            if (!string.IsNullOrEmpty(A1.Text))
            {
                filterField.Add(A1.ID);
                filterValue.Add(A1.Text);
            }
            if (!string.IsNullOrEmpty(A2.Text))
            {
                filterField.Add(A2.ID);
                filterValue.Add(A2.Text);
            }

            if (!string.IsNullOrEmpty(A3.Text))
            {
                filterField.Add(A3.ID);
                filterValue.Add(A3.Text);
            }

            if (!string.IsNullOrEmpty(A4.Text))
            {
                filterField.Add(A4.ID);
                filterValue.Add(A4.Text);
            }

            if (!string.IsNullOrEmpty(A5.Text))
            {
                filterField.Add(A5.ID);
                filterValue.Add(A5.Text);
            }

            if (!string.IsNullOrEmpty(A6.Text))
            {
                filterField.Add(A6.ID);
                filterValue.Add(A6.Text);
            }

            if (!string.IsNullOrEmpty(A7.Text))
            {
                filterField.Add(A7.ID);
                filterValue.Add(A7.Text);
            }

            if (!string.IsNullOrEmpty(A8.Text))
            {
                filterField.Add(A8.ID);
                filterValue.Add(A8.Text);
            }

            if (!string.IsNullOrEmpty(A9.Text))
            {
                filterField.Add(A9.ID);
                filterValue.Add(A9.Text);
            }

            if (!string.IsNullOrEmpty(A10.Text))
            {
                filterField.Add(A10.ID);
                filterValue.Add(A10.Text);
            }

            if (!string.IsNullOrEmpty(A11.Text))
            {
                filterField.Add(A11.ID);
                filterValue.Add(A11.Text);
            }

            if (!string.IsNullOrEmpty(A12.Text))
            {
                filterField.Add(A12.ID);
                filterValue.Add(A12.Text);
            }

            if (!string.IsNullOrEmpty(A13.Text))
            {
                filterField.Add(A13.ID);
                filterValue.Add(A13.Text);
            }

            if (!string.IsNullOrEmpty(A14.Text))
            {
                filterField.Add(A14.ID);
                filterValue.Add(A14.Text);
            }

            if (!string.IsNullOrEmpty(A15.Text))
            {
                filterField.Add(A15.ID);
                filterValue.Add(A15.Text);
            }

            if (!string.IsNullOrEmpty(A16.Text))
            {
                filterField.Add(A16.ID);
                filterValue.Add(A16.Text);
            }

            if (!string.IsNullOrEmpty(A17.Text))
            {
                filterField.Add(A17.ID);
                filterValue.Add(A17.Text);
            }

            // B1 to B11 are handled like the A boxes and come after all of them, so their entries
            // always sit later in the lists.
            if (!string.IsNullOrEmpty(B1.Text))
            {
                filterField.Add(B1.ID);
                filterValue.Add(B1.Text);
            }

            if (!string.IsNullOrEmpty(B2.Text))
            {
                filterField.Add(B2.ID);
                filterValue.Add(B2.Text);
            }

            if (!string.IsNullOrEmpty(B3.Text))
            {
                filterField.Add(B3.ID);
                filterValue.Add(B3.Text);
            }

            if (!string.IsNullOrEmpty(B4.Text))
            {
                filterField.Add(B4.ID);
                filterValue.Add(B4.Text);
            }

            if (!string.IsNullOrEmpty(B5.Text))
            {
                filterField.Add(B5.ID);
                filterValue.Add(B5.Text);
            }

            if (!string.IsNullOrEmpty(B6.Text))
            {
                filterField.Add(B6.ID);
                filterValue.Add(B6.Text);
            }

            if (!string.IsNullOrEmpty(B7.Text))
            {
                filterField.Add(B7.ID);
                filterValue.Add(B7.Text);
            }

            if (!string.IsNullOrEmpty(B8.Text))
            {
                filterField.Add(B8.ID);
                filterValue.Add(B8.Text);
            }

            if (!string.IsNullOrEmpty(B9.Text))
            {
                filterField.Add(B9.ID);
                filterValue.Add(B9.Text);
            }

            if (!string.IsNullOrEmpty(B10.Text))
            {
                filterField.Add(B10.ID);
                filterValue.Add(B10.Text);
            }

            if (!string.IsNullOrEmpty(B11.Text))
            {
                filterField.Add(B11.ID);
                filterValue.Add(B11.Text);
            }

            // C1 to C7 close the list; the order of these blocks is the order in which the
            // business call receives the entries.
            if (!string.IsNullOrEmpty(C1.Text))
            {
                filterField.Add(C1.ID);
                filterValue.Add(C1.Text);
            }
            if (!string.IsNullOrEmpty(C2.Text))
            {
                filterField.Add(C2.ID);
                filterValue.Add(C2.Text);
            }
            if (!string.IsNullOrEmpty(C3.Text))
            {
                filterField.Add(C3.ID);
                filterValue.Add(C3.Text);
            }
            if (!string.IsNullOrEmpty(C4.Text))
            {
                filterField.Add(C4.ID);
                filterValue.Add(C4.Text);
            }
            if (!string.IsNullOrEmpty(C5.Text))
            {
                filterField.Add(C5.ID);
                filterValue.Add(C5.Text);
            }
            if (!string.IsNullOrEmpty(C6.Text))
            {
                filterField.Add(C6.ID);
                filterValue.Add(C6.Text);
            }
            if (!string.IsNullOrEmpty(C7.Text))
            {
                filterField.Add(C7.ID);
                filterValue.Add(C7.Text);
            }

            // Both lists go to the business layer with the user ID; how keys are matched and which
            // rows the user may see is left to GetFileTableWithPower.
            DataTable dt = this._bllPublicDocument.GetFileTableWithPower(currentUser, filterField, filterValue);

            // Each search rebinds the store with its own table only.
            this.sreDocument.DataSource = dt;
            this.sreDocument.DataBind();
        }
    }
}
