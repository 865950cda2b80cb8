/*
 * Base page for signed-in users. OnInit sends any request with no login name to the no-power alert
 * page before ASP.NET runs its own initialization. LoginUserInfo reads the name from
 * HttpContext.Current each time it is asked. WriteLog stores an operation row stamped with that
 * name and the server's local time.
 */
using System;
using System.Web;
using PELTARO.MES.Core.Bussiness;

namespace PELTARO.MES.Site
{
    /// <summary>
    /// 站点页面基类
    /// </summary>
    public class PageBase : System.Web.UI.Page
    {
        /// <summary>
        /// 当前登录用户信息
        /// </summary>
        public class LoginUserInfo
        {
            /// <summary>
            /// 登录用户ID（来自签名的登录票据，未登录时为空字符串）
            /// </summary>
            public string UserID
            {
                get
                {
                    // A null User gives the empty string, which is the same value OnInit treats as
                    // not signed in. The getter needs a current HTTP context, since a null
                    // HttpContext.Current throws here.
                    return HttpContext.Current.User == null ? "" : HttpContext.Current.User.Identity.Name;
                }
            }
        }

        /// <summary>
        /// 未登录时转到无权限提示页
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // The empty string is the only value tested, so any non-empty identity name passes.
            if (new LoginUserInfo().UserID == "")
            {
                // Response.Redirect with one argument ends the response, so base.OnInit is not
                // reached for a request that is not signed in.
                Response.Redirect("~/DMS/PublicDocument/NoPowerAlert.aspx");
            }
            base.OnInit(e);
        }

        /// <summary>
        /// 写操作日志（当前用户、当前时间）
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="page">页面</param>
        /// <param name="code">操作代码</param>
        /// <param name="text">内容</param>
        public static void WriteLog(string module, string page, int code, string text)
        {
            // The six values are passed as separate arguments for @p0 to @p5 in this order.
            // user_id is "" when no one is signed in.
            DbHelper.Execute("insert into sys_operation_log (module, page, op_code, content, user_id, op_date) values (@p0, @p1, @p2, @p3, @p4, @p5)",
                module, page, code, text, new LoginUserInfo().UserID, DateTime.Now);
        }
    }
}
