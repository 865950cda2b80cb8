/*
 * User control wrapping an upload button and its window. Its properties read and write the Ext.Net
 * controls directly, so every value lives in those controls and not in fields of the class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace DMS.UserControls
{
    public class wcAttachmentUploader : System.Web.UI.UserControl
    {
        protected Ext.Net.Hidden hidType;
        protected Ext.Net.Hidden hidObjectID;
        protected Ext.Net.Button btnFileUpload;
        protected Ext.Net.Window winFileUpload;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        public int Type
        {
            // int.Parse throws when the hidden field is empty or not an integer, so Type has to be
            // set before it is read.
            get { return int.Parse(hidType.Text); }
            set { this.hidType.Text = value.ToString(); }
        }

        public string Title
        {
            get { return this.winFileUpload.Title; }
            set { this.winFileUpload.Title = value; }
        }

        public string Text
        {
            get { return this.btnFileUpload.Text; }
            set { this.btnFileUpload.Text = value; }

        }

        public string ObjectID
        {
            get { return this.hidObjectID.Text; }
            set { this.hidObjectID.Text = value; }
        }

        public int? Margin
        {
            get { return this.btnFileUpload.Margin; }
            // A null margin is passed straight through to the button.
            set { this.btnFileUpload.Margin = value; }

        }


    }
}
