// Stand-in for the Ext.NET library (not served by any reachable registry): the request side.
// A direct method or direct event is the page's own form posted by ext.js with __ext_method /
// __ext_event; the answer is JSON {result, script}: the method's return value and, as script,
// every change the server made to the controls. Only the members the site uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Ext.Net
{
    public static class X
    {
        public static bool IsAjaxRequest
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null && (context.Request.Form["__ext_method"] != null || context.Request.Form["__ext_event"] != null);
            }
        }

        public static MessageBox Msg
        {
            get { return new MessageBox(); }
        }

        internal static string Json(object value)
        {
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(value);
        }
    }

    public class MessageBox
    {
        private string script;

        public MessageBox Alert(string title, string message)
        {
            return Alert(title, message, "");
        }

        public MessageBox Alert(string title, string message, string handler)
        {
            script = "Ext.msg(" + X.Json(title) + "," + X.Json(message) + ",function(){" + handler + "});";
            return this;
        }

        public MessageBox Notify(string title, string message)
        {
            script = "Ext.notify(" + X.Json(title) + "," + X.Json(message) + ");";
            return this;
        }

        public void Show()
        {
            ResourceManager.AddScript(script);
        }
    }

    /// <summary>
    /// Only SuccessFn is declared in this stub; Ext.NET's attribute has further settings such as
    /// ShowMask and Timeout, which pages cannot set here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DirectMethodAttribute : Attribute
    {
        public string SuccessFn { get; set; }
    }

    public class ParameterCollection : Dictionary<string, string>
    {
        public new string this[string name]
        {
            get { string value; return TryGetValue(name, out value) ? value : null; }
            set { base[name] = value; }
        }
    }

    public class DirectEventArgs : EventArgs
    {
        public DirectEventArgs(ParameterCollection extraParams)
        {
            ExtraParams = extraParams;
        }

        public ParameterCollection ExtraParams { get; private set; }
    }

    public delegate void DirectEventHandler(object sender, DirectEventArgs e);

    internal interface IDirectEventTarget
    {
        void RaiseDirectEvent(DirectEventArgs e);
    }

    /// <summary>Base of every control: renders with its ClientID; changes made while answering a direct request go back as script.</summary>
    public abstract class Component : Control
    {
        private bool hidden;
        protected bool Tracking { get; private set; }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; Track("Ext.hide('" + ClientID + "'," + (value ? "true" : "false") + ");"); }
        }

        public string Title { get; set; }

        protected void Track(string script)
        {
            if (Tracking && X.IsAjaxRequest)
            {
                ResourceManager.AddScript(script);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null && Page.Request.HttpMethod == "POST")
            {
                LoadPosted(Page.Request.Form);
            }
            Tracking = true;
        }

        protected virtual void LoadPosted(System.Collections.Specialized.NameValueCollection form)
        {
        }

        protected string HiddenStyle
        {
            get { return hidden ? " style=\"display:none\"" : ""; }
        }

        protected static string Encode(string text)
        {
            return HttpUtility.HtmlEncode(text ?? "");
        }

        protected static string Attr(string text)
        {
            return HttpUtility.HtmlAttributeEncode(text ?? "");
        }

        internal static IEnumerable<Control> Walk(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control inner in Walk(child))
                {
                    yield return inner;
                }
            }
        }
    }

    /// <summary>Script library, direct functions of the page, and the dispatch of direct requests.</summary>
    public class ResourceManager : Component
    {
        private const string Key = "Ext.Net.Script";

        public static void AddScript(string script)
        {
            HttpContext context = HttpContext.Current;
            StringBuilder buffer = context.Items[Key] as StringBuilder;
            if (buffer == null)
            {
                context.Items[Key] = buffer = new StringBuilder();
            }
            buffer.Append(script).Append('\n');
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.LoadComplete += Dispatch;
            Page.PreRenderComplete += (s, a) =>
            {
                StringBuilder buffer = Context.Items[Key] as StringBuilder;
                if (buffer != null)
                {
                    Page.ClientScript.RegisterStartupScript(typeof(ResourceManager), Key, "Ext.onReady(function(){\n" + buffer + "});", true);
                }
            };
        }

        private void Dispatch(object sender, EventArgs e)
        {
            var form = Page.Request.Form;
            if (!X.IsAjaxRequest)
            {
                Button button = Find(form["__ext_click"]) as Button;
                if (button != null)
                {
                    button.RaiseClick();
                }
                return;
            }
            object result = null;
            if (form["__ext_method"] != null)
            {
                MethodInfo method = Page.GetType().GetMethod(form["__ext_method"]);
                if (method == null || method.GetCustomAttributes(typeof(DirectMethodAttribute), true).Length == 0)
                {
                    throw new HttpException(404, "No direct method " + form["__ext_method"]);
                }
                object[] posted = new JavaScriptSerializer().Deserialize<object[]>(form["__ext_args"] ?? "[]");
                ParameterInfo[] parameters = method.GetParameters();
                // Arguments are converted with Convert.ChangeType, so only simple values such as
                // strings and numbers bind. Ext.NET deserializes the JSON into the parameter's
                // type, whereas an object argument fails here.
                object[] args = parameters.Select((p, i) => i < posted.Length && posted[i] != null ? Convert.ChangeType(posted[i], p.ParameterType) : null).ToArray();
                try
                {
                    result = method.Invoke(Page, args);
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            }
            else
            {
                IDirectEventTarget target = Find(form["__ext_event"]) as IDirectEventTarget;
                if (target == null)
                {
                    throw new HttpException(404, "No control " + form["__ext_event"]);
                }
                ParameterCollection extra = new ParameterCollection();
                foreach (var pair in new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(form["__ext_params"] ?? "{}"))
                {
                    extra[pair.Key] = pair.Value == null ? null : pair.Value.ToString();
                }
                target.RaiseDirectEvent(new DirectEventArgs(extra));
            }
            Page.Response.Clear();
            Page.Response.ContentType = "application/json";
            Page.Response.Write(X.Json(new Dictionary<string, object> { { "result", result }, { "script", (Context.Items[Key] ?? "").ToString() } }));
            Page.Response.End();
        }

        private Control Find(string uniqueID)
        {
            return uniqueID == null ? null : Walk(Page).FirstOrDefault(c => c.UniqueID == uniqueID);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            using (var stream = typeof(ResourceManager).Assembly.GetManifestResourceStream("Ext.Net.ext.js"))
            using (var reader = new System.IO.StreamReader(stream))
            {
                writer.Write("<input type=\"hidden\" name=\"__ext_click\" id=\"__ext_click\" />\n<script>\n");
                writer.Write(reader.ReadToEnd());
                foreach (MethodInfo method in Page.GetType().GetMethods())
                {
                    var attribute = method.GetCustomAttributes(typeof(DirectMethodAttribute), true).FirstOrDefault() as DirectMethodAttribute;
                    if (attribute != null)
                    {
                        writer.Write("App.direct." + method.Name + "=function(){return Ext.call('" + method.Name + "',arguments," + (attribute.SuccessFn ?? "null") + ");};\n");
                    }
                }
                writer.Write("</script>\n");
            }
        }
    }
}
