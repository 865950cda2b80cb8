// Stand-in for the MES sign-in, which is not part of this module: Login.ashx?UserID=X signs
// the user X in (cookie "UserID", read by PageBase.LoginUserInfo); Login.ashx with no UserID
// signs out. No password is checked.
using System;
using System.Web;

namespace SignIn
{
    public class LoginHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string userID = context.Request.QueryString["UserID"];
            HttpCookie cookie = new HttpCookie("UserID", HttpUtility.UrlEncode(userID ?? "")) { Path = "/" };
            if (string.IsNullOrEmpty(userID))
            {
                cookie.Expires = DateTime.Now.AddDays(-1);
            }
            context.Response.Cookies.Add(cookie);
            context.Response.Redirect(context.Request["ReturnUrl"] ?? "~/DMS/PublicDocument/DocumentDefault.aspx");
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
