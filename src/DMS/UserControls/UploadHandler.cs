/*
 * Answers every request with the plain-text body Hello World, without reading the request or its
 * files.
 */
using System.Web;
using System.Web.SessionState;
using PELTARO.MES.Core.Bussiness.DMS;
using PELTARO.MES.Core.Model;
using PELTARO.MES.Component.Tools.DotNetUI;
using PELTARO.MES.Core.Bussiness;
using PELTARO.MES.Site.WIS;
using PELTARO.MES.Site;
using Ext.Net;
namespace DMS.UserControls
{
    public class UploadHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Write("Hello World");
        }

        protected void MultiUpload1_FileUpload(object sender, FileUploadEventArgs e)
        {
        }
        /// <summary>
        /// false makes ASP.NET create a new instance per request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

    }
}
