// Stand-in for the MES sign-in, which is not part of this module: Login.ashx?UserID=X signs
// the user X in (the signed forms ticket, read by PageBase.LoginUserInfo); Login.ashx with no
// UserID signs out. No password is checked.
using System.Web;
using System.Web.Security;

namespace SignIn
{
    public class LoginHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string userID = context.Request.QueryString["UserID"];
            if (string.IsNullOrEmpty(userID))
            {
                FormsAuthentication.SignOut();
            }
            else
            {
                FormsAuthentication.SetAuthCookie(userID, false);
            }
            context.Response.Redirect(context.Request["ReturnUrl"] ?? "~/DMS/PublicDocument/DocumentDefault.aspx");
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
