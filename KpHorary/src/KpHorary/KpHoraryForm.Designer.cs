namespace KpHorary
{
    using System.Reflection;
    using System.Windows.Forms;

    public partial class KpHoraryForm
    {
        private TextBox bpCustName, bpPlaceName, bpLatitude, bpLongitude, bpZenrolorQuestion, bpRelation, cPlaceDB;
        private DateTimePicker bpDate, bpTime, bpTimeZone, bpEventDate, bpEventTime;
        private ComboBox bpLatDir, bpLongDir, bpTzUT, bpEventName, bpZenrolorMax, bpRotate, bpOptionsChartStyle;
        private ComboBox cCountry, cState, cPlace, cCountryDB, cStateDB, cTimeZoneList;
        private NumericUpDown bpZenrolorNumber;
        private Button bpNewCustData, bpSaveCustData, cCurDateTime, bpCalculate, bpResultsPrint;
        private Button cAddPlace, cModifyPlace, cDeletePlaceDB, cSetDefaultPlaceDB;
        private Label bpResultsChart, bpTransitChart, bpResultsInfo, bpDefStatus;
        private DataGridView bpResultsTabAnalysisAnalysis, bpResultsSgnfView;
        private RadioButton bpSgnfRP, bpSgnfDBAS, bpSgnfSGNF, bpSgnfNone;
        private TreeView pVDasaTree;
        private RichTextBox bpRtfNotes, bpHelpView;
        private ListBox cPlaceListDB;
        private ContextMenuStrip bpNotesPopupMenu;
        private ToolStripMenuItem NotesMenuCut, NotesMenuCopy, NotesMenuPaste, NotesMenuPasteDTPE, NotesMenuColor;
        private SaveFileDialog bpSaveFileDlg;

        private T Add<T>(Control parent, T c, int x, int y, int w, int h, string text = "") where T : Control
        {
            c.SetBounds(x, y, w, h > 0 ? h : c.Height);
            c.Text = text;
            parent.Controls.Add(c);
            return c;
        }

        private ComboBox Combo(Control parent, int x, int y, int w, params object[] items)
        {
            ComboBox c = Add(parent, new ComboBox(), x, y, w, 0);
            c.DropDownStyle = items.Length > 0 ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            c.Items.AddRange(items);
            return c;
        }

        private DataGridView Grid(Control parent, int x, int y, int w, int h, params string[] headers)
        {
            DataGridView g = Add(parent, new DataGridView(), x, y, w, h);
            g.AllowUserToAddRows = false;
            g.ReadOnly = true;
            g.RowHeadersVisible = false;
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            g.ColumnCount = headers.Length;
            for (int i = 0; i < headers.Length; i++)
                g.Columns[i].HeaderText = headers[i];
            g.Columns[headers.Length - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            return g;
        }

        private DateTimePicker Picker(Control parent, int x, int y, int w, string format)
        {
            DateTimePicker p = Add(parent, new DateTimePicker(), x, y, w, 0);
            p.Format = DateTimePickerFormat.Custom;
            p.CustomFormat = format;
            p.ShowUpDown = format.StartsWith("HH");
            return p;
        }

        private void InitializeComponent()
        {
            TabControl tabs = Add(this, new TabControl(), 0, 0, 0, 0);
            tabs.Dock = DockStyle.Fill;
            TabPage query = new TabPage("Query"), results = new TabPage("Results"), transit = new TabPage("Transit"),
                    notes = new TabPage("Notes"), places = new TabPage("Places"), help = new TabPage("Help");
            tabs.TabPages.AddRange(new TabPage[] { query, results, transit, notes, places, help });
            string[] captions = { "Name", "Date / time", "Place", "Latitude", "Longitude", "Time zone", "Event",
                                  "Question", "Number / range", "Relation / rotate", "Chart style" };
            for (int i = 0; i < captions.Length; i++)
                Add(query, new Label(), 10, 13 + 30 * i, 95, 0, captions[i]);

            bpCustName = Add(query, new TextBox(), 110, 10, 200, 0, "CustomerName");
            bpNewCustData = Add(query, new Button(), 320, 9, 75, 0, "New");
            bpSaveCustData = Add(query, new Button(), 400, 9, 75, 0, "Save");
            bpDate = Picker(query, 110, 40, 110, "yyyy-MM-dd");
            bpTime = Picker(query, 230, 40, 80, "HH:mm:ss");
            cCurDateTime = Add(query, new Button(), 320, 39, 75, 0, "Now");
            bpPlaceName = Add(query, new TextBox(), 110, 70, 200, 0);
            bpLatitude = Add(query, new TextBox(), 110, 100, 90, 0);
            bpLatDir = Combo(query, 210, 100, 50, "N", "S");
            bpLongitude = Add(query, new TextBox(), 110, 130, 90, 0);
            bpLongDir = Combo(query, 210, 130, 50, "E", "W");
            bpTimeZone = Picker(query, 110, 160, 90, "HH:mm");
            bpTzUT = Combo(query, 210, 160, 60, "UT+", "UT-");
            bpEventName = Combo(query, 110, 190, 200, new object[0]);
            bpEventName.DropDownStyle = ComboBoxStyle.DropDownList;
            bpZenrolorQuestion = Add(query, new TextBox(), 110, 220, 400, 0);
            bpZenrolorNumber = Add(query, new NumericUpDown(), 110, 250, 90, 0);
            bpZenrolorMax = Combo(query, 210, 250, 60, "249", "2193");
            bpRelation = Add(query, new TextBox(), 110, 280, 150, 0);
            bpRotate = Combo(query, 270, 280, 60, new object[0]);
            bpRotate.DropDownStyle = ComboBoxStyle.DropDownList;
            bpOptionsChartStyle = Combo(query, 110, 310, 150, "South Indian", "North Indian");
            bpCalculate = Add(query, new Button(), 110, 350, 90, 0, "Calculate");
            bpResultsPrint = Add(query, new Button(), 210, 350, 90, 0, "Print");

            bpResultsChart = Add(results, new Label(), 10, 10, 300, 300);
            bpSgnfRP = Add(results, new RadioButton(), 10, 315, 50, 0, "RP");
            bpSgnfDBAS = Add(results, new RadioButton(), 65, 315, 60, 0, "DBAS");
            bpSgnfSGNF = Add(results, new RadioButton(), 130, 315, 60, 0, "SGNF");
            bpSgnfNone = Add(results, new RadioButton(), 195, 315, 60, 0, "None");
            pVDasaTree = Add(results, new TreeView(), 10, 345, 300, 200);
            bpResultsTabAnalysisAnalysis = Grid(results, 320, 10, 560, 160, "Object", "SubL", "+H", "-H", "Y/N", "Analysis");
            bpResultsSgnfView = Grid(results, 320, 180, 560, 310, "Cusp", "PCO", "OCC", "PCBL", "BL");
            bpResultsInfo = Add(results, new Label(), 320, 500, 560, 0, "Ready.");
            bpDefStatus = Add(results, new Label(), 320, 525, 560, 0);

            bpEventDate = Picker(transit, 10, 10, 110, "yyyy-MM-dd");
            bpEventTime = Picker(transit, 130, 10, 80, "HH:mm:ss");
            bpTransitChart = Add(transit, new Label(), 10, 40, 300, 300);

            bpRtfNotes = Add(notes, new RichTextBox(), 0, 0, 0, 0);
            bpRtfNotes.Dock = DockStyle.Fill;
            bpNotesPopupMenu = new ContextMenuStrip();
            NotesMenuCut = new ToolStripMenuItem("Cut");
            NotesMenuCopy = new ToolStripMenuItem("Copy");
            NotesMenuPaste = new ToolStripMenuItem("Paste");
            NotesMenuPasteDTPE = new ToolStripMenuItem("Paste date, time, place and event");
            NotesMenuColor = new ToolStripMenuItem("Color");
            bpNotesPopupMenu.Items.AddRange(new ToolStripItem[] { NotesMenuCut, NotesMenuCopy, NotesMenuPaste, NotesMenuPasteDTPE, NotesMenuColor });
            bpRtfNotes.ContextMenuStrip = bpNotesPopupMenu;

            Add(places, new Label(), 10, 10, 500, 0, "Find a place: country, state, place");
            cCountry = Combo(places, 10, 30, 150, new object[0]);
            cState = Combo(places, 170, 30, 150, new object[0]);
            cPlace = Combo(places, 330, 30, 200, new object[0]);
            Add(places, new Label(), 10, 70, 500, 0, "Edit places: country, state, name (with the query's latitude, longitude and zone)");
            cCountryDB = Combo(places, 10, 90, 150, new object[0]);
            cStateDB = Combo(places, 170, 90, 150, new object[0]);
            cPlaceDB = Add(places, new TextBox(), 330, 90, 200, 0);
            cPlaceListDB = Add(places, new ListBox(), 10, 120, 520, 200);
            cAddPlace = Add(places, new Button(), 10, 330, 90, 0, "Add");
            cModifyPlace = Add(places, new Button(), 110, 330, 90, 0, "Modify");
            cDeletePlaceDB = Add(places, new Button(), 210, 330, 90, 0, "Delete");
            cSetDefaultPlaceDB = Add(places, new Button(), 310, 330, 90, 0, "Default");
            cTimeZoneList = Combo(places, 10, 365, 520, new object[0]);
            cTimeZoneList.DropDownStyle = ComboBoxStyle.DropDownList;
            cTimeZoneList.DisplayMember = "Id";

            bpHelpView = Add(help, new RichTextBox(), 0, 0, 0, 0);
            bpHelpView.Dock = DockStyle.Fill;
            bpHelpView.ReadOnly = true;
            bpSaveFileDlg = new SaveFileDialog();

            bpNewCustData.Click += bpNewCustData_Click;
            bpSaveCustData.Click += bpSaveCustData_Click;
            cCurDateTime.Click += cCurDateTime_Click;
            bpCalculate.Click += bpCalculate_Click;
            bpResultsPrint.Click += bpResultsPrint_Click;
            bpOptionsChartStyle.SelectedIndexChanged += bpOptionsChartStyle_SelectedIndexChanged;
            bpZenrolorMax.SelectedIndexChanged += bpZenrolorMax_SelectedIndexChanged;
            bpEventName.SelectedIndexChanged += bpEventName_SelectedIndexChanged;
            bpResultsChart.Paint += bpResultsChart_Paint;
            bpTransitChart.Paint += bpTransitChart_Paint;
            bpEventDate.ValueChanged += bpEventDate_ValueChanged;
            bpEventTime.ValueChanged += bpEventTime_ValueChanged;
            bpResultsSgnfView.CellPainting += bpResultsSgnfView_CellPainting;
            bpSgnfRP.CheckedChanged += bpSgnfRP_CheckedChanged;
            bpSgnfDBAS.CheckedChanged += bpSgnfDBAS_CheckedChanged;
            bpSgnfSGNF.CheckedChanged += bpSgnfSGNF_CheckedChanged;
            bpSgnfNone.CheckedChanged += bpSgnfNone_CheckedChanged;
            bpNotesPopupMenu.Opening += bpNotesPopupMenu_Opening;
            NotesMenuCut.Click += NotesMenuCut_Click;
            NotesMenuCopy.Click += NotesMenuCopy_Click;
            NotesMenuPaste.Click += NotesMenuPaste_Click;
            NotesMenuPasteDTPE.Click += NotesMenuPasteDTPE_Click;
            NotesMenuColor.Click += NotesMenuColor_Click;
            cCountry.SelectedIndexChanged += cCountry_SelectedIndexChanged;
            cState.SelectedIndexChanged += cState_SelectedIndexChanged;
            cPlace.TextChanged += cPlace_TextChanged;
            cCountryDB.SelectedIndexChanged += cCountryDB_SelectedIndexChanged;
            cStateDB.SelectedIndexChanged += cStateDB_SelectedIndexChanged;
            cPlaceDB.TextChanged += cPlaceDB_TextChanged;
            cPlaceListDB.SelectedIndexChanged += cPlaceListDB_SelectedIndexChanged;
            cTimeZoneList.SelectedIndexChanged += cTimeZoneList_SelectedIndexChanged;
            cAddPlace.Click += cAddPlace_Click;
            cModifyPlace.Click += cModifyPlace_Click;
            cDeletePlaceDB.Click += cDeletePlaceDB_Click;
            cSetDefaultPlaceDB.Click += cSetDefaultPlaceDB_Click;

            // Each control is named after its field, so it can be found by name.
            foreach (FieldInfo f in typeof(KpHoraryForm).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                object c = f.GetValue(this);
                if (c is Control)
                    ((Control)c).Name = f.Name;
                else if (c is ToolStripItem)
                    ((ToolStripItem)c).Name = f.Name;
            }
            ClientSize = new System.Drawing.Size(900, 600);
            Text = "KP Horary";
        }
    }
}
