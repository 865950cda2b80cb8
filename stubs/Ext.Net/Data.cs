// Stand-in for the Ext.NET library: stores, grids, data views and trees. The server sends the
// rows and nodes as JSON; ext.js draws them and posts the grid's selection back. Only the
// members the site uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;

namespace Ext.Net
{
    public class StoreReadDataEventArgs : EventArgs
    {
    }

    public delegate void StoreReadDataEventHandler(object sender, StoreReadDataEventArgs e);

    /// <summary>Rows for a grid or data view; ReadData is raised when it loads (first render, Reload, or a reload from the browser).</summary>
    public class Store : Component, IDirectEventTarget
    {
        private bool bound;

        public object DataSource { get; set; }
        public string IDProperty { get; set; }

        public event StoreReadDataEventHandler ReadData;

        public override void DataBind()
        {
            bound = true;
            Track("Ext.store('" + ClientID + "'," + Rows() + ");");
        }

        public void Reload()
        {
            if (ReadData != null)
            {
                ReadData(this, new StoreReadDataEventArgs());
            }
        }

        void IDirectEventTarget.RaiseDirectEvent(DirectEventArgs e)
        {
            Reload();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!bound && DataSource == null)
            {
                Reload();
            }
            ResourceManager.AddScript("Ext.store('" + ClientID + "'," + Rows() + ",'" + UniqueID + "');");
        }

        private string Rows()
        {
            IEnumerable rows = DataSource is DataTable ? ((DataTable)DataSource).Rows : DataSource as IEnumerable;
            var list = new List<object>();
            foreach (object row in rows ?? new object[0])
            {
                DataRow dataRow = row as DataRow;
                if (dataRow == null)
                {
                    list.Add(row);
                    continue;
                }
                var record = new Dictionary<string, object>();
                foreach (DataColumn column in dataRow.Table.Columns)
                {
                    object value = dataRow[column];
                    record[column.ColumnName] = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value == DBNull.Value ? null : value;
                }
                list.Add(record);
            }
            return X.Json(list);
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class Column : Control
    {
        public string DataIndex { get; set; }
        public string Text { get; set; }
    }

    public class SelectedRow
    {
        public string RecordID { get; set; }
    }

    public class SelectedRowCollection : List<SelectedRow>
    {
    }

    public class RowSelectionModel
    {
        public RowSelectionModel()
        {
            SelectedRows = new SelectedRowCollection();
        }

        public SelectedRowCollection SelectedRows { get; private set; }
    }

    public class SelectionModelCollection : List<RowSelectionModel>
    {
        public RowSelectionModel Primary
        {
            get { return this[0]; }
        }
    }

    /// <summary>A table of its store's rows by its Column children; clicked rows are selected and posted back.</summary>
    [ParseChildren(false), ControlBuilder(typeof(ChildTagBuilder))]
    public class GridPanel : Component
    {
        public GridPanel()
        {
            SelectionModel = new SelectionModelCollection { new RowSelectionModel() };
        }

        public string StoreID { get; set; }
        public SelectionModelCollection SelectionModel { get; private set; }

        public Store GetStore()
        {
            return Controls.OfType<Store>().FirstOrDefault() ?? (StoreID == null ? null : (Store)NamingContainer.FindControl(StoreID));
        }

        protected override void LoadPosted(NameValueCollection form)
        {
            foreach (string id in (form[UniqueID + "$sel"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                SelectionModel.Primary.SelectedRows.Add(new SelectedRow { RecordID = id });
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Store store = GetStore();
            if (store != null)
            {
                var columns = Controls.OfType<Column>().Select(c => new[] { c.DataIndex, c.Text });
                ResourceManager.AddScript("Ext.grid('" + ClientID + "','" + store.ClientID + "'," + X.Json(columns) + "," + X.Json(store.IDProperty) + ");");
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" class=\"x-grid\"" + HiddenStyle + ">");
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("<div class=\"x-title\">" + Encode(Title) + "</div>");
            }
            writer.Write("<table></table><input type=\"hidden\" id=\"" + ClientID + "_sel\" name=\"" + UniqueID + "$sel\" />");
            foreach (Control child in Controls)
            {
                if (!(child is Column) && !(child is Store))
                {
                    child.RenderControl(writer);
                }
            }
            writer.Write("</div>");
        }
    }

    /// <summary>Its store's rows drawn through Tpl ({FIELD} placeholders); ItemClick / ItemDblClick are scripts that see `record`.</summary>
    public class DataView : Component
    {
        public string StoreID { get; set; }
        public string Tpl { get; set; }
        public string ItemClick { get; set; }
        public string ItemDblClick { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ResourceManager.AddScript("Ext.view('" + ClientID + "','" + NamingContainer.FindControl(StoreID).ClientID + "'," + X.Json(Tpl)
                + ",function(record){" + ItemClick + "},function(record){" + ItemDblClick + "});");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" class=\"x-dataview\"" + HiddenStyle + "></div>");
        }
    }

    /// <summary>Draws Root; ItemClick is a script that sees `node` (id, text, attributes).</summary>
    public class TreePanel : Component
    {
        public TreePanel()
        {
            Root = new NodeCollection();
        }

        public NodeCollection Root { get; private set; }
        public string ItemClick { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ResourceManager.AddScript("Ext.tree('" + ClientID + "'," + Root.ToJson() + ",function(node){" + ItemClick + "});");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" class=\"x-tree\"" + HiddenStyle + ">"
                + (string.IsNullOrEmpty(Title) ? "" : "<div class=\"x-title\">" + Encode(Title) + "</div>") + "<div></div></div>");
        }
    }

    /// <summary>
    /// This stub has only two icons, unlike Ext.NET, whose Icon enum lists a large set of built-in
    /// icons.
    /// </summary>
    public enum Icon
    {
        None,
        FolderWrench
    }

    public enum ParameterMode
    {
        Value,
        Raw
    }

    public class ConfigItem
    {
        /// <summary>
        /// The mode argument is ignored here, unlike Ext.NET, where ParameterMode.Raw emits the
        /// value as raw script and Value quotes it as a string.
        /// </summary>
        public ConfigItem(string name, string value, ParameterMode mode)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class Node
    {
        public Node()
        {
            Children = new NodeCollection();
            CustomAttributes = new List<ConfigItem>();
        }

        public string NodeID { get; set; }
        public string Text { get; set; }
        public bool Expanded { get; set; }
        public bool Leaf { get; set; }
        public Icon Icon { get; set; }
        public NodeCollection Children { get; private set; }
        public List<ConfigItem> CustomAttributes { get; private set; }

        internal object ToData()
        {
            return new Dictionary<string, object>
            {
                { "id", NodeID }, { "text", Text }, { "expanded", Expanded }, { "leaf", Leaf },
                { "attributes", CustomAttributes.ToDictionary(c => c.Name, c => c.Value) },
                { "children", Children.Select(c => c.ToData()).ToList() }
            };
        }
    }

    public class NodeCollection : List<Node>
    {
        public string ToJson()
        {
            return X.Json(this.Select(n => n.ToData()).ToList());
        }
    }
}
