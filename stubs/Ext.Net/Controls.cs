// Stand-in for the Ext.NET library: fields, buttons and containers as plain HTML.
// Posted values load back into the fields on every POST; only the members the site uses.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace Ext.Net
{
    public class TextField : Component
    {
        private string text;

        public string FieldLabel { get; set; }
        public string Name { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; Track("Ext.setValue('" + ClientID + "'," + X.Json(value) + ");"); }
        }

        protected override void LoadPosted(NameValueCollection form)
        {
            if (form[UniqueID] != null)
            {
                text = form[UniqueID];
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"x-field\"" + HiddenStyle + "><label>" + Encode(FieldLabel) + "</label>");
            RenderInput(writer);
            writer.Write("</div>");
        }

        protected virtual void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"text\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Attr(Text) + "\" />");
        }
    }

    public class TextArea : TextField
    {
        protected override void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<textarea id=\"" + ClientID + "\" name=\"" + UniqueID + "\">" + Encode(Text) + "</textarea>");
        }
    }

    public class DisplayField : TextField
    {
        protected override void LoadPosted(NameValueCollection form)
        {
        }

        protected override void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<span id=\"" + ClientID + "\">" + Encode(Text) + "</span>");
        }
    }

    public class Hidden : TextField
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Attr(Text) + "\" />");
        }
    }

    public class Checkbox : TextField
    {
        public bool Checked { get; set; }
        public string BoxLabel { get; set; }

        protected override void LoadPosted(NameValueCollection form)
        {
            if (form[UniqueID] != null)
            {
                Checked = form[UniqueID].Contains("true");
            }
        }

        protected override void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" value=\"false\" /><input type=\"checkbox\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"true\"" + (Checked ? " checked" : "") + " />" + Encode(BoxLabel));
        }
    }

    /// <summary>A field showing Text and holding UnderlyingValue; its Handler opens the page's picker.</summary>
    public class DropDownField : TextField
    {
        public string UnderlyingValue { get; set; }
        public string Handler { get; set; }

        public void SetValue(string value, string text)
        {
            UnderlyingValue = value;
            Text = text;
            Track("Ext.setValue('" + ClientID + "_value'," + X.Json(value) + ");");
        }

        protected override void LoadPosted(NameValueCollection form)
        {
            base.LoadPosted(form);
            UnderlyingValue = form[UniqueID + "$value"] ?? UnderlyingValue;
        }

        protected override void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"text\" readonly id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Attr(Text) + "\" onclick=\"" + Attr(Handler) + "\" />");
            writer.Write("<input type=\"hidden\" id=\"" + ClientID + "_value\" name=\"" + UniqueID + "$value\" value=\"" + Attr(UnderlyingValue) + "\" />");
        }
    }

    [ParseChildren(false), ControlBuilder(typeof(ChildTagBuilder))]
    public class ComboBox : TextField
    {
        protected override void RenderInput(HtmlTextWriter writer)
        {
            writer.Write("<select id=\"" + ClientID + "\" name=\"" + UniqueID + "\">");
            foreach (Control control in Controls)
            {
                ListItem item = control as ListItem;
                if (item != null)
                {
                    writer.Write("<option value=\"" + Attr(item.Value) + "\"" + (item.Value == Text ? " selected" : "") + ">" + Encode(item.Text) + "</option>");
                }
            }
            writer.Write("</select>");
        }
    }

    /// <summary>Lets ext:Column / ext:ListItem children be written without runat="server".</summary>
    public class ChildTagBuilder : ControlBuilder
    {
        public override Type GetChildControlType(string tagName, System.Collections.IDictionary attribs)
        {
            return tagName.EndsWith(":Column") ? typeof(Column) : tagName.EndsWith(":ListItem") ? typeof(ListItem) : null;
        }
    }

    public class ListItem : Control
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Handler: script run on click; OnDirectClick: a direct event with ExtraParams (a script object); OnClick: a normal postback.</summary>
    public class Button : Component, IDirectEventTarget
    {
        public string Text { get; set; }
        public int? Margin { get; set; }
        public string Handler { get; set; }
        /// <summary>
        /// ExtraParams is one script-object string on the button itself here, whereas Ext.NET keeps
        /// extra parameters as a ParameterCollection on the button's DirectEvents.Click.
        /// </summary>
        public string ExtraParams { get; set; }

        public event DirectEventHandler DirectClick;
        public event EventHandler Click;

        void IDirectEventTarget.RaiseDirectEvent(DirectEventArgs e)
        {
            if (DirectClick != null)
            {
                DirectClick(this, e);
            }
        }

        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string script = Handler ?? "";
            if (DirectClick != null)
            {
                script += ";Ext.event('" + UniqueID + "'," + (string.IsNullOrEmpty(ExtraParams) ? "{}" : ExtraParams) + ");";
            }
            if (Click != null)
            {
                script += ";Ext.submit('" + UniqueID + "');";
            }
            string style = (Hidden ? "display:none;" : "") + (Margin == null ? "" : "margin:" + Margin + "px;");
            writer.Write("<button type=\"button\" id=\"" + ClientID + "\" style=\"" + style + "\" onclick=\"" + Attr(script) + "\">" + Encode(Text) + "</button>");
        }
    }

    /// <summary>Container: its title and its children (controls and plain markup).</summary>
    [ParseChildren(false)]
    public class Panel : Component
    {
        protected virtual string CssClass
        {
            get { return "x-panel"; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" class=\"" + CssClass + "\"" + HiddenStyle + ">");
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("<div class=\"x-title\">" + Encode(Title) + "</div>");
            }
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }

    public class FormPanel : Panel
    {
    }

    /// <summary>
    /// TabPanel renders like a plain Panel in this stub, with all children stacked and no tab
    /// strip, unlike Ext.NET, which shows tabs with one active item at a time.
    /// </summary>
    public class TabPanel : Panel
    {
    }

    public class Window : Panel
    {
        protected override string CssClass
        {
            get { return "x-window"; }
        }

        /// <summary>
        /// Window here is a static div whose × only hides it, unlike Ext.NET, where a window floats
        /// over the page and can be dragged.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" class=\"x-window\"" + HiddenStyle + "><div class=\"x-title\">" + Encode(Title)
                + "<a style=\"float:right;cursor:pointer\" onclick=\"Ext.hide('" + ClientID + "',true)\">&#215;</a></div>");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }

    /// <summary>Picks several files; on upload raises FileUpload once per posted file.</summary>
    public class MultiUpload : Component, IDirectEventTarget
    {
        public event FileUploadEventHandler FileUpload;

        void IDirectEventTarget.RaiseDirectEvent(DirectEventArgs e)
        {
            HttpFileCollection files = Page.Request.Files;
            for (int i = 0; i < files.Count; i++)
            {
                if (files.AllKeys[i] == UniqueID && files[i].ContentLength > 0 && FileUpload != null)
                {
                    FileUpload(this, new FileUploadEventArgs(files[i]));
                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"x-field\"><input type=\"file\" multiple id=\"" + ClientID + "\" name=\"" + UniqueID + "\" />"
                + "<button type=\"button\" onclick=\"if(Ext.get('" + ClientID + "').value)Ext.event('" + UniqueID + "',{},function(){Ext.get('" + ClientID + "').value='';Ext.notify('上传','上传完成');})\">上传</button></div>");
        }
    }

    public class FileUploadEventArgs : EventArgs
    {
        public FileUploadEventArgs(HttpPostedFile file)
        {
            PostedFile = file;
        }

        public HttpPostedFile PostedFile { get; private set; }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(PostedFile.FileName); }
        }
    }

    public delegate void FileUploadEventHandler(object sender, FileUploadEventArgs e);

    /// <summary>Parts of a grid that have no rendering of their own here.</summary>
    public class GridView : Component
    {
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>
    /// PagingToolbar renders nothing in this stub, unlike Ext.NET, where it draws a toolbar with
    /// page navigation buttons.
    /// </summary>
    public class PagingToolbar : GridView
    {
    }

    public class DataSorter : GridView
    {
    }
}
