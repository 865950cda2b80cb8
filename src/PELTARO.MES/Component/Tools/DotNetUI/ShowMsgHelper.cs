using Ext.Net;

namespace PELTARO.MES.Component.Tools.DotNetUI
{
    /// <summary>
    /// 消息框帮助类
    /// </summary>
    public static class ShowMsgHelper
    {
        /// <summary>
        /// 显示消息框，确定后刷新打开本页的页面的目录树并关闭本页
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="html">内容（HTML）</param>
        public static void ShowMessageBoxAlert(string title, string html)
        {
            X.Msg.Alert(title, html, "if(window.opener&&window.opener.refreshTree)window.opener.refreshTree();window.close();").Show();
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="html">内容（HTML）</param>
        public static void ShowMessageBoxAlertNoResult(string title, string html)
        {
            X.Msg.Alert(title, html).Show();
        }
    }
}
