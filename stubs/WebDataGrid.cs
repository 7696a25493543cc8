// Stand-in for the commercial Infragistics ASP.NET controls, which cannot be had here: a grid
// with only the members that Page1 calls. Cells are plain form fields; edits reach the server
// with the next postback, where the grid compares them with the rows it rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.ListControls;

namespace Infragistics.Web.UI.GridControls
{
    public class WebDataGrid : WebControl, INamingContainer
    {
        readonly List<string[]> rows = new List<string[]>();
        string modes = "";

        /// <summary>
        /// DataSource is typed DataTable in this stub, so DataBind reads only a table's columns and
        /// rows, while the real grid's DataSource accepts any bindable source.
        /// </summary>
        public DataTable DataSource { get; set; }
        public List<ControlDataField> Columns { get; } = new List<ControlDataField>();
        public BehaviorCollection Behaviors { get; } = new BehaviorCollection();
        public List<DropDownProvider> EditorProviders { get; } = new List<DropDownProvider>();

        public event EventHandler<RowEventArgs> InitializeRow;
        public event EventHandler<RowAddingEventArgs> RowAdding;
        public event EventHandler<RowUpdatingEventArgs> RowUpdating;
        public event EventHandler<RowDeletingEventArgs> RowsDeleting;

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Table;

        CellEditing CellEditing => Behaviors.EditingCore?.Behaviors.CellEditing;

        public override void DataBind()
        {
            if (Columns.Count == 0)
                foreach (DataColumn column in DataSource.Columns)
                    Columns.Add(new ControlDataField { Key = column.ColumnName, IsBoolean = column.DataType == typeof(bool) });
            rows.Clear();
            foreach (DataRow dataRow in DataSource.Rows)
            {
                string[] values = Columns.Select(c => Convert.ToString(dataRow[c.Key])).ToArray();
                rows.Add(values);
                InitializeRow?.Invoke(this, new RowEventArgs { Row = new GridRow(Columns, values) });
            }
        }

        // Behaviours are created on the first request only, so the grid keeps which ones exist.
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            Behaviors.Restore((string[])ViewState["behaviors"]);
            Behaviors.EditingCore?.Behaviors.Restore((string[])ViewState["editing"]);
        }

        // Runs after Page_Load: raises one event for each change that the posted fields hold.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string[] keys = (string[])ViewState["keys"], values = (string[])ViewState["values"];
            string savedModes = (string)ViewState["modes"];
            if (!Page.IsPostBack || keys == null) return;
            var form = Page.Request.Form;
            var columns = keys.Select(k => new ControlDataField { Key = k }).ToList();
            var deleted = new List<GridRow>();
            for (int r = 0; r * keys.Length < values.Length; r++)
            {
                string[] rendered = values.Skip(r * keys.Length).Take(keys.Length).ToArray();
                var posted = new Hashtable();
                bool changed = false;
                for (int c = 0; c < keys.Length; c++)
                {
                    string field = form[FieldName(r, c)];
                    posted[keys[c]] = rendered[c];
                    if (savedModes[c] == 'b')
                    {
                        posted[keys[c]] = field != null;
                        changed |= (field != null) != (rendered[c] == "True");
                    }
                    else if (savedModes[c] == 't' && field != null)
                    {
                        posted[keys[c]] = field;
                        changed |= field != rendered[c];
                    }
                }
                if (changed) RowUpdating?.Invoke(this, new RowUpdatingEventArgs { Values = posted });
                if (form[FieldName(r, "delete")] != null) deleted.Add(new GridRow(columns, rendered));
            }
            var added = new Hashtable();
            for (int c = 0; c < keys.Length; c++)
            {
                string field = form[FieldName("add", c)];
                if (field != null) added[keys[c]] = savedModes[c] == 'b' ? (object)true : field;
            }
            if (added.Values.Cast<object>().Any(v => !"".Equals(v))) RowAdding?.Invoke(this, new RowAddingEventArgs { Values = added });
            foreach (GridRow row in deleted) RowsDeleting?.Invoke(this, new RowDeletingEventArgs { Row = row });
        }

        // Each column's mode: h hidden, r read-only, b checkbox, t text box.
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            modes = new string(Columns.Select(c => c.Hidden ? 'h'
                : CellEditing?.Enabled != true || CellEditing.ColumnSettings.Exists(s => s.ColumnKey == c.Key && s.ReadOnly) ? 'r'
                : c.IsBoolean ? 'b' : 't').ToArray());
            foreach (DropDownProvider provider in EditorProviders)
            {
                provider.EditorControl.ID = provider.ID;
                Controls.Add(provider.EditorControl);
            }
            if (Behaviors.EditingCore == null) return;
            ViewState["behaviors"] = Behaviors.Names;
            ViewState["editing"] = Behaviors.EditingCore.Behaviors.Names;
            ViewState["keys"] = Columns.Select(c => c.Key).ToArray();
            ViewState["modes"] = modes;
            ViewState["values"] = rows.SelectMany(v => v).ToArray();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            RenderChildren(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (ControlDataField column in Columns.Where(c => !c.Hidden))
            {
                if (!column.Width.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Width, column.Width.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.WriteEncodedText(column.Key);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            Selection selection = Behaviors.Selection;
            for (int r = 0; r < rows.Count; r++)
            {
                if (selection != null)
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, $"igSelect(this, '{selection.SelectionClientEvents.RowSelectionChanged}')");
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int c = 0; c < Columns.Count; c++)
                {
                    if (modes[c] == 'h') continue;
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (modes[c] == 'r')
                        writer.WriteEncodedText(rows[r][c]);
                    else
                        RenderField(writer, FieldName(r, c), modes[c] == 'b', rows[r][c], EditorFor(CellEditing.ColumnSettings, Columns[c].Key));
                    writer.RenderEndTag();
                }
                if (Behaviors.EditingCore?.Behaviors.Get<RowDeleting>() != null)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.RenderBeginTag(HtmlTextWriterTag.Label);
                    RenderField(writer, FieldName(r, "delete"), true, "", null);
                    writer.Write("Delete row");
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }

            RowAdding rowAdding = Behaviors.EditingCore?.Behaviors.RowAdding;
            if (rowAdding?.Enabled != true) return;
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            for (int c = 0; c < Columns.Count; c++)
            {
                if (modes[c] == 'h') continue;
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                RenderField(writer, FieldName("add", c), modes[c] == 'b', "", EditorFor(rowAdding.ColumnSettings, Columns[c].Key));
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        string FieldName(object row, object column) => $"{UniqueID}${row}${column}";

        // The client id of the drop-down that a column's setting names, if the grid has it.
        string EditorFor(IEnumerable<ColumnSetting> settings, string key)
        {
            ColumnSetting setting = settings.FirstOrDefault(s => s.ColumnKey == key && s.EditorID != null);
            return setting == null ? null : EditorProviders.Find(p => p.ID == setting.EditorID)?.EditorControl.ClientID;
        }

        // A text box with an editor opens that drop-down when it takes the focus (see WebScriptManager).
        void RenderField(HtmlTextWriter writer, string name, bool checkbox, string value, string editor)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, name);
            if (checkbox)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                if (value == "True") writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, value);
                if (editor != null) writer.AddAttribute("data-editor", editor);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    public class ControlDataField
    {
        public string Key { get; set; }
        public bool Hidden { get; set; }
        public Unit Width { get; set; }
        internal bool IsBoolean { get; set; }
    }

    public class GridRowItem
    {
        public ControlDataField Column { get; set; }
        public object Value { get; set; }
    }

    public class GridRowItemCollection : List<GridRowItem>
    {
        public GridRowItem FindItemByKey(string key) => Find(i => i.Column.Key == key);
    }

    public class GridRow
    {
        internal GridRow(IList<ControlDataField> columns, string[] values)
        {
            for (int c = 0; c < columns.Count; c++) Items.Add(new GridRowItem { Column = columns[c], Value = values[c] });
        }

        public GridRowItemCollection Items { get; } = new GridRowItemCollection();
    }

    public class RowEventArgs : EventArgs
    {
        public GridRow Row { get; set; }
    }

    public class RowDeletingEventArgs : RowEventArgs { }

    // Values answers null for a key it lacks.
    public class RowAddingEventArgs : EventArgs
    {
        public IDictionary Values { get; set; }
    }

    public class RowUpdatingEventArgs : RowAddingEventArgs { }

    public class BehaviorCollection
    {
        readonly Dictionary<string, object> created = new Dictionary<string, object>();

        public T CreateBehavior<T>() where T : new()
        {
            var behavior = new T();
            created[typeof(T).FullName] = behavior;
            return behavior;
        }

        internal T Get<T>() => created.TryGetValue(typeof(T).FullName, out object behavior) ? (T)behavior : default(T);
        internal string[] Names => created.Keys.ToArray();
        internal void Restore(string[] names)
        {
            foreach (string name in names ?? new string[0]) created[name] = Activator.CreateInstance(Type.GetType(name));
        }

        public EditingCore EditingCore => Get<EditingCore>();
        public CellEditing CellEditing => Get<CellEditing>();
        public RowAdding RowAdding => Get<RowAdding>();
        public Selection Selection => Get<Selection>();
    }

    public class EditingCore
    {
        public bool BatchUpdating { get; set; }
        /// <summary>
        /// AutoCRUD and BatchUpdating are stored but never read in this stub. The grid never writes
        /// to its data source and only raises the row events, unlike the real grid, which with
        /// AutoCRUD on applies the changes to its data source itself.
        /// </summary>
        public bool AutoCRUD { get; set; }
        public BehaviorCollection Behaviors { get; } = new BehaviorCollection();
    }

    public class ColumnSetting
    {
        public string ColumnKey { get; set; }
        public string EditorID { get; set; }
    }

    public class EditingColumnSetting : ColumnSetting
    {
        public bool ReadOnly { get; set; }
    }

    public class RowAddingColumnSetting : ColumnSetting { }

    public class CellEditing
    {
        public bool Enabled { get; set; } = true;
        public EditModeActions EditModeActions { get; } = new EditModeActions();
        public List<EditingColumnSetting> ColumnSettings { get; } = new List<EditingColumnSetting>();
    }

    public class EditModeActions
    {
        /// <summary>
        /// EnableF2 and MouseClick are never read in this stub, where every editable cell is always
        /// rendered as a plain input field; the real grid uses them to decide how a cell enters
        /// edit mode.
        /// </summary>
        public bool EnableF2 { get; set; }
        public EditMouseClickAction MouseClick { get; set; }
    }

    public enum EditMouseClickAction { Single }

    public class RowDeleting { }

    public class RowAdding
    {
        public bool Enabled { get; set; } = true;
        public List<RowAddingColumnSetting> ColumnSettings { get; } = new List<RowAddingColumnSetting>();
    }

    public class Selection
    {
        /// <summary>
        /// CellClickAction and RowSelectType are never read in this stub, where a row click only
        /// calls igSelect with the client handler's name; in the real behaviour they set what a
        /// click selects and how many rows may be selected.
        /// </summary>
        public CellClickAction CellClickAction { get; set; }
        public SelectType RowSelectType { get; set; }
        public SelectionClientEvents SelectionClientEvents { get; } = new SelectionClientEvents();
    }

    public enum CellClickAction { Row }

    public enum SelectType { Single }

    public class SelectionClientEvents
    {
        public string RowSelectionChanged { get; set; }
    }

    public class DropDownProvider
    {
        public string ID { get; set; }
        public WebDropDown EditorControl { get; } = new WebDropDown();
    }
}
