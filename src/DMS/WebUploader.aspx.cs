/*
 * Hosts the attachment uploader control and, on the first non-Ajax load, gives it a fixed object
 * ID string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PELTARO.MES.Core.Model;
using Ext.Net;
using PELTARO.MES.Core.Bussiness;

namespace DMS
{
    public class WebUploader : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected DMS.UserControls.wcAttachmentUploader wucAttachmentUploaderExtend;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                
                // The value goes into the control's hidden object-ID field through its ObjectID
                // setter.
                wucAttachmentUploaderExtend.ObjectID  = "TEST1234";

            }
        }
    }
}
