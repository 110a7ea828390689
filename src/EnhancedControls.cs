using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Dbasic
{
    /// <summary>
    /// A control that runs subs of b4p when it raises its events (b4p.cs names it from Dbasic).
    /// </summary>
    public interface IEnhancedControl
    {
        void AddRunTimeEvent(string eventName, string subName);
    }
}

namespace Dbasic.EnhancedControls
{
    /// <summary>
    /// Runs the subs of b4p and joins the events of the library objects to them. htShemotAzamim
    /// maps each library object to its field name, so MetapelEruim finds that object's sub.
    /// </summary>
    public class CEnhancedObject
    {
        public Hashtable htShemotAzamim = new Hashtable();
        private b4p b4p;

        public CEnhancedObject(b4p b4p)
        {
            this.b4p = b4p;
        }

        public void RunSub(string subName, params object[] args)
        {
            typeof(b4p).GetMethod(subName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b4p, args);
        }

        /// <summary>
        /// The one handler of the library objects' events: runs the sub named after the sender,
        /// such as __main_ni_click for the tray icon filed as "__main_ni".
        /// </summary>
        public void MetapelEruim(object sender, EventArgs e)
        {
            string name = (string)htShemotAzamim[sender];
            if (name == null) return;
            foreach (MethodInfo sub in typeof(b4p).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (sub.Name.StartsWith(name + "_") && sub.GetParameters().Length == 0)
                {
                    sub.Invoke(b4p, null);
                    return;
                }
            }
        }

        public void AddRunTimeEvent(object obj, string name, string eventName, string subName)
        {
            obj.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase).AddEventHandler(obj, new EventHandler(delegate { RunSub(subName); }));
        }

        /// <summary>
        /// Joins each event of an object the runtime has no class for to the sub named
        /// name_event, where b4p has one.
        /// </summary>
        public void AddEventsForUnknownControls(object obj, string name)
        {
            foreach (EventInfo ev in obj.GetType().GetEvents())
            {
                string subName = name + "_" + ev.Name.ToLower(b4p.cul);
                if (typeof(b4p).GetMethod(subName, BindingFlags.Instance | BindingFlags.NonPublic) != null) AddRunTimeEvent(obj, name, ev.Name, subName);
            }
        }

        public object GetControlStringOrRef(string module, string name)
        {
            return b4p.htControls["_" + Other.FixRuntimeControlName(name, module).ToLower(b4p.cul)];
        }
    }

    /// <summary>
    /// The subs joined to one control's events, run when the control raises them.
    /// </summary>
    public class CEnhancedEvents
    {
        private b4p b4p;
        private Hashtable subs = new Hashtable();

        public CEnhancedEvents(b4p b4p)
        {
            this.b4p = b4p;
        }

        public void Add(string eventName, string subName)
        {
            subs[eventName.ToLower(b4p.cul)] = subName;
        }

        public void Run(string eventName, params object[] args)
        {
            if (subs.Contains(eventName)) b4p.CEnhancedObject.RunSub((string)subs[eventName], args);
        }
    }

    /// <summary>
    /// A form that covers the screen, as on the handheld. show() makes it the shown form (the
    /// first one shown is mainForm) and runs its Show sub. Closing runs its Close sub; a sub that
    /// sets cancelClose keeps it open. Any form but mainForm is only hidden, so it can be shown
    /// again; closing mainForm ends the program.
    /// </summary>
    public class CEnhancedForm : Form, IEnhancedControl
    {
        public bool cancelClose;
        private b4p b4p;
        private CEnhancedEvents events;

        public CEnhancedForm(b4p b4p)
        {
            this.b4p = b4p;
            events = new CEnhancedEvents(b4p);
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.WorkingArea;
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }

        public void show()
        {
            if (b4p.mainForm == null) b4p.mainForm = this;
            b4p.shownForm = this;
            Show();
            BringToFront();
            events.Run("show");
        }

        public void close()
        {
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            cancelClose = false;
            events.Run("close");
            e.Cancel = cancelClose || this != b4p.mainForm;
            if (!cancelClose && this != b4p.mainForm) Hide();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Application.ExitThread();
        }

        /// <summary>
        /// Mono ends Application.Run by a message to its form's window and drops that message
        /// when the window is destroyed first, as a busy machine lets happen; the program then
        /// runs on with no form. So a form's window is only hidden, and goes when the program ends.
        /// </summary>
        protected override void DestroyHandle()
        {
            Hide();
        }
    }

    /// <summary>
    /// A label that draws its text as Windows does, clipped to the label. Mono's Label lays out
    /// whole lines only, so a line taller than the label (the speedometer's one digit) drew nothing.
    /// </summary>
    public class CEnhancedLabel : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            int align = (int)TextAlign;
            using (StringFormat format = new StringFormat())
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                format.Alignment = (align & 0x444) != 0 ? StringAlignment.Far : (align & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Near;
                format.LineAlignment = align >= 0x100 ? StringAlignment.Far : align >= 0x10 ? StringAlignment.Center : StringAlignment.Near;
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }
        }
    }

    public class CEnhancedPanel : Panel
    {
    }

    public class CEnhancedNumUpDown : NumericUpDown
    {
    }

    /// <summary>
    /// A text box that runs its KeyPress sub with the key as a one-character string ("\r" for
    /// Enter) and its GotFocus sub.
    /// </summary>
    public class CEnhancedTextBox : TextBox, IEnhancedControl
    {
        private CEnhancedEvents events;

        public CEnhancedTextBox(b4p b4p)
        {
            events = new CEnhancedEvents(b4p);
            KeyPress += delegate(object sender, KeyPressEventArgs e) { events.Run("keypress", e.KeyChar.ToString()); };
            GotFocus += delegate { events.Run("gotfocus"); };
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }

        /// <summary>
        /// Setting the text puts the caret at its start, even when the text is the same: Mono's
        /// text box keeps its caret then, so a SelectionLength that follows selected nothing.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (value == base.Text) Select(0, 0);
                base.Text = value;
            }
        }
    }

    public class CEnhancedButton : Button, IEnhancedControl
    {
        private CEnhancedEvents events;

        public CEnhancedButton(b4p b4p)
        {
            events = new CEnhancedEvents(b4p);
            Click += delegate { events.Run("click"); };
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }
    }

    public class CEnhancedImageButton : CEnhancedButton
    {
        public CEnhancedImageButton(b4p b4p) : base(b4p)
        {
        }
    }

    /// <summary>
    /// A drop-down list that runs its SelectionChanged sub with the index and the item as strings
    /// on every change of selection, the code's own included.
    /// </summary>
    public class CEnhancedCombo : ComboBox, IEnhancedControl
    {
        private CEnhancedEvents events;

        public CEnhancedCombo(b4p b4p)
        {
            events = new CEnhancedEvents(b4p);
            DropDownStyle = ComboBoxStyle.DropDownList;
            SelectedIndexChanged += delegate { events.Run("selectionchanged", SelectedIndex.ToString(b4p.cul), Convert.ToString(SelectedItem, b4p.cul)); };
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }
    }

    public class CEnhancedTimer : System.Windows.Forms.Timer, IEnhancedControl
    {
        private CEnhancedEvents events;

        public CEnhancedTimer(b4p b4p)
        {
            events = new CEnhancedEvents(b4p);
            Tick += delegate { events.Run("tick"); };
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }
    }

    public class CEnhancedMenu : MenuItem, IEnhancedControl
    {
        private CEnhancedEvents events;

        public CEnhancedMenu(b4p b4p, string text) : base(text)
        {
            events = new CEnhancedEvents(b4p);
            Click += delegate { events.Run("click"); };
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            events.Add(eventName, subName);
        }
    }

    /// <summary>
    /// A grid over dataTable with one column style per column. Cells are read and written by
    /// column name and view row; strings going into Double columns are parsed with cul, "" as
    /// empty. CSV files are the program folder's when relative; a field holding the separator, a
    /// quote or a line break is quoted, so LoadCSV reads back what SaveCSV wrote.
    /// </summary>
    public class CEnhancedTable : DataGrid
    {
        public DataTable dataTable = new DataTable("table");
        private b4p b4p;
        private DataGridCell hiddenCell;

        public CEnhancedTable(b4p b4p)
        {
            this.b4p = b4p;
            RowHeadersVisible = false;
            DataGridTableStyle style = new DataGridTableStyle();
            style.MappingName = dataTable.TableName;
            style.RowHeadersVisible = false;
            TableStyles.Add(style);
            // The grid adds no rows of its own: Mono's then edits no cell of an empty table when it gets the focus.
            dataTable.DefaultView.AllowNew = false;
            DataSource = dataTable;
            ReadOnly = true;
            CaptionVisible = false;
            KeepScrollBars();
        }

        /// <summary>
        /// Mono sets CurrentCell only on a grid whose handle is created: until the grid is shown
        /// the cell is only kept.
        /// </summary>
        public new DataGridCell CurrentCell
        {
            get { return IsHandleCreated ? base.CurrentCell : hiddenCell; }
            set
            {
                if (IsHandleCreated) base.CurrentCell = value;
                else hiddenCell = value;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            KeepScrollBars();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            KeepScrollBars();
        }

        /// <summary>
        /// The reminder editor finds the scroll bars as Controls 0 (horizontal) and 1 (vertical),
        /// as on .NET; Mono adds and removes them as they are needed, so they are kept there.
        /// </summary>
        private void KeepScrollBars()
        {
            if (Disposing || IsDisposed) return;
            if (!Controls.Contains(HorizScrollBar)) Controls.Add(HorizScrollBar);
            if (!Controls.Contains(VertScrollBar)) Controls.Add(VertScrollBar);
            Controls.SetChildIndex(HorizScrollBar, 0);
            Controls.SetChildIndex(VertScrollBar, 1);
        }

        public Color propColor
        {
            get { return BackColor; }
        }

        public void AddCol(Type type, string name, int width, bool sortable)
        {
            dataTable.Columns.Add(name, type);
            DataGridTextBoxColumn column = new CellColumn();
            column.MappingName = name;
            column.HeaderText = name;
            column.Width = width;
            TableStyles[0].GridColumnStyles.Add(column);
        }

        /// <summary>
        /// The handheld's grid has no cell editor of its own: the program brings its own edit box.
        /// Mono's column would cover the current cell with a text box, taking the presses that
        /// the table's MouseDown must get.
        /// </summary>
        private class CellColumn : DataGridTextBoxColumn
        {
            protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
            {
            }
        }

        public void AddRow(params object[] values)
        {
            DataRow row = dataTable.NewRow();
            for (int i = 0; i < values.Length; i++) row[i] = ToColumn(dataTable.Columns[i], values[i]);
            // Mono's grid breaks when a shown empty table gets its first row, so it is bound anew.
            bool first = IsHandleCreated && dataTable.Rows.Count == 0;
            if (first) DataSource = null;
            dataTable.Rows.Add(row);
            if (first) DataSource = dataTable;
        }

        public object GetCell(string column, int row, bool asString)
        {
            object value = dataTable.DefaultView[row][column];
            return asString ? Convert.ToString(value, b4p.cul) : value;
        }

        public void SetCell(string column, int row, string value)
        {
            dataTable.DefaultView[row].Row[column] = ToColumn(dataTable.Columns[column], value);
        }

        private object ToColumn(DataColumn column, object value)
        {
            if (column.DataType != typeof(double) || !(value is string)) return value;
            return (string)value == "" ? DBNull.Value : (object)double.Parse((string)value, b4p.cul);
        }

        public void SaveCSV(string file, char separator, bool withHeader)
        {
            using (StreamWriter writer = new StreamWriter(Path.Combine(b4p.b4pdir, file), false, Encoding.UTF8))
            {
                string[] fields = new string[dataTable.Columns.Count];
                if (withHeader)
                {
                    for (int i = 0; i < fields.Length; i++) fields[i] = Quote(dataTable.Columns[i].ColumnName, separator);
                    writer.WriteLine(string.Join(separator.ToString(), fields));
                }
                foreach (DataRowView row in dataTable.DefaultView)
                {
                    for (int i = 0; i < fields.Length; i++) fields[i] = Quote(Convert.ToString(row[i], b4p.cul), separator);
                    writer.WriteLine(string.Join(separator.ToString(), fields));
                }
            }
        }

        private static string Quote(string field, char separator)
        {
            if (field.IndexOfAny(new char[] { separator, '"', '\r', '\n' }) < 0) return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Adds a row for each line of the file; with header true its first line is skipped.
        /// </summary>
        public void LoadCSV(string file, char separator, bool header, bool addColumns)
        {
            string text = File.ReadAllText(Path.Combine(b4p.b4pdir, file));
            ArrayList fields = new ArrayList();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool skip = header;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == separator || c == '\n')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                    if (c == '\n')
                    {
                        if (!skip && (fields.Count > 1 || (string)fields[0] != "")) AddRow(fields.ToArray());
                        skip = false;
                        fields.Clear();
                    }
                }
                else if (c != '\r') field.Append(c);
            }
        }
    }
}
