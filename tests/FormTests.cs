/*
 * Drives KpHoraryForm through its real controls, which are looked up by name. Private fields are
 * read by reflection, clicks are raised by invoking Control.OnClick, and drawing is checked by
 * capturing controls with DrawToBitmap. xUnit builds a new instance for each test, so every test
 * gets a fresh form. The constructor saves the text of Data/Places.xml and Dispose writes it back,
 * so the place-editor test cannot change what later tests load. Most tests first call Calculate,
 * which enters a fixed query and presses the calculate button.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using EphCalc;
using KpHorary;
using Xunit;
using ZenrolorAnalysis;

// Drives the window as the program builds it, under Xvfb, by its controls' names.
public class FormTests : IDisposable
{
  readonly KpHoraryForm form;
  /// <summary>
  /// Original contents of Data/Places.xml, written back in Dispose after the place editor has
  /// modified the file.
  /// </summary>
  readonly string places;

  public FormTests()
  {
    // Matches what Program.Main does, so the form's relative Data/ and Reports/ paths resolve the
    // same way under the test runner.
    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
    // Program.Main is not run here, so the Reports folder that printing writes into has to be
    // created here.
    Directory.CreateDirectory("Reports");
    places = File.ReadAllText("Data/Places.xml");
    form = new KpHoraryForm();
    // Showing the form and pumping messages creates the control handles and layout before any
    // control is queried or drawn.
    form.Show();
    Application.DoEvents();
  }

  public void Dispose()
  {
    form.Dispose();
    // Runs after the form is disposed, so nothing the form does afterwards can overwrite the
    // restored file.
    File.WriteAllText("Data/Places.xml", places);
  }

  /// <summary>
  /// Searches all nested children; Single throws if the name is missing or used more than once, so
  /// a renamed control fails loudly.
  /// </summary>
  T C<T>(string name) where T : Control { return (T)form.Controls.Find(name, true).Single(); }
  /// <summary>
  /// Reads a private instance field of the form by name; a misspelt name makes GetField return null
  /// and the call throw.
  /// </summary>
  object Field(string name) { return typeof(KpHoraryForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form); }
  /// <summary>
  /// Calls the protected OnClick directly, so the Click handlers run without the visibility and
  /// enablement checks that PerformClick applies.
  /// </summary>
  static void Click(Control c) { typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty }); }

  /// <summary>
  /// Assumes c sits directly on a TabPage of the form's first control; the cast throws otherwise.
  /// The page is selected so the control is laid out and painted before capture.
  /// </summary>
  Bitmap Shot(Control c)
  {
    ((TabControl)form.Controls[0]).SelectedTab = (TabPage)c.Parent;
    Application.DoEvents();
    Bitmap bmp = new Bitmap(c.Width, c.Height);
    c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
    return bmp;
  }

  /// <summary>
  /// Horary number 100 places the ascendant at entry 99 of the 249-entry sub-lord table, which the
  /// first test checks.
  /// </summary>
  void Calculate()
  {
    C<DateTimePicker>("bpDate").Value = new DateTime(2020, 1, 1);
    C<DateTimePicker>("bpTime").Value = new DateTime(2020, 1, 1, 11, 30, 0);
    C<NumericUpDown>("bpZenrolorNumber").Value = 100;
    Click(C<Button>("bpCalculate"));
  }

  /// <summary>
  /// A rough measure of how much has been drawn: it counts pixels whose HSB brightness is below
  /// 0.5.
  /// </summary>
  static int DarkPixels(Bitmap b)
  {
    int n = 0;
    for (int x = 0; x < b.Width; x++)
      for (int y = 0; y < b.Height; y++)
        n += b.GetPixel(x, y).GetBrightness() < 0.5 ? 1 : 0;
    return n;
  }

  [Fact]
  public void CalculateFillsChartAnalysisSignificatorsAndDasas()
  {
    // Baseline taken before calculating, when the chart label shows only its empty frame.
    int frameOnly = DarkPixels(Shot(C<Label>("bpResultsChart")));
    Calculate();
    EphCalcPlanet chart = (EphCalcPlanet)Field("pChart");
    // The horary number is one-based: number 100 maps to table index 99, compared to 6 decimal
    // places.
    Assert.Equal(EphCalcPlanet.CreateSubLord249Table()[99], chart.pCusps[0].pos, 6);
    Assert.Equal(13.0833, chart.latitude, 6);
    DataGridView analysis = C<DataGridView>("bpResultsTabAnalysisAnalysis");
    // Two rows: one for the seventh cusp (index 6, shown as "7") and a final remarks row.
    Assert.Equal(2, analysis.Rows.Count);
    Assert.Equal("7", analysis.Rows[0].Cells[0].Value);
    Assert.Equal("Rem", analysis.Rows[1].Cells[0].Value);
    DataGridView sgnf = C<DataGridView>("bpResultsSgnfView");
    Assert.Equal(12, sgnf.Rows.Count);
    // At least one of the twelve cusp rows lists Su among the space-separated names in its third
    // column.
    Assert.Contains(Enumerable.Range(0, 12), r => ((string)sgnf.Rows[r].Cells[2].Value).Split(' ').Contains("Su"));
    TreeView dasas = C<TreeView>("pVDasaTree");
    // Nine top-level periods, the first of which is split into nine sub-periods.
    Assert.Equal(9, dasas.Nodes.Count);
    Assert.Equal(9, dasas.Nodes[0].Nodes.Count);
    // Once calculated, the chart must add more than 200 dark pixels over the empty frame.
    Assert.True(DarkPixels(Shot(C<Label>("bpResultsChart"))) > frameOnly + 200);
  }

  [Fact]
  public void ChartStyleSwitchesSouthAndNorthIndian()
  {
    Calculate();
    Label chart = C<Label>("bpResultsChart");
    // At (15,15) the pixel is white in style 0 and black after switching to style 1; setting
    // SelectedIndex alone redraws the chart.
    Assert.Equal(Color.White.ToArgb(), Shot(chart).GetPixel(15, 15).ToArgb());
    C<ComboBox>("bpOptionsChartStyle").SelectedIndex = 1;
    Assert.Equal(Color.Black.ToArgb(), Shot(chart).GetPixel(15, 15).ToArgb());
  }

  [Fact]
  public void EventDateGivesTransitChartAndDbas()
  {
    Calculate();
    DateTimePicker date = C<DateTimePicker>("bpEventDate");
    // Changing the event date recomputes without a click; the assertions below read the resulting
    // state.
    date.Value = new DateTime(2030, 6, 1);
    EphCalcPlanet chart = (EphCalcPlanet)Field("pChart");
    CZenrolorAnalysis za = (CZenrolorAnalysis)Field("pZenrolorAnalysis");
    sZenrolorAnalysisObj dbas = (sZenrolorAnalysisObj)za.objSelectList[za.FindDBASIndex(za.objSelectList)];
    EphCalcPlanet transit = ((AstroGui.ChartView)Field("pChartSITr")).pChart;
    // The single DBAS entry in the analysis must hold exactly the lords that the natal chart gives
    // for the transit chart's moment.
    Assert.Equal(chart.GetDBASLords(transit.jdUT), dbas.idList.Cast<byte>());
    Assert.Equal(new DateTime(2030, 6, 1).Year, DateUtil.DateConv.FromJulianDay(transit.jdUT).Year);
    Assert.Equal(1, za.objSelectList.Cast<sZenrolorAnalysisObj>().Count(o => o.type == VedicBpUtil.eObjectType.OBJECT_TYPE_DBAS));
    // A date so far out that no dasa period covers it leaves the DBAS entry in place with an empty
    // id list.
    date.Value = new DateTime(2150, 6, 1);
    Assert.Empty(((sZenrolorAnalysisObj)za.objSelectList[za.FindDBASIndex(za.objSelectList)]).idList);
  }

  [Fact]
  public void HighlightsColourTheRightCells()
  {
    Calculate();
    DataGridView sgnf = C<DataGridView>("bpResultsSgnfView");
    // Takes a fresh capture on each call and samples 3 pixels inside the cell's top-left corner,
    // clear of the grid lines.
    Func<int, int, int> colour = (row, col) =>
    {
      Rectangle r = sgnf.GetCellDisplayRectangle(col, row, false);
      return Shot(sgnf).GetPixel(r.X + 3, r.Y + 3).ToArgb();
    };
    int yellow = Color.Yellow.ToArgb();
    // In SGNF mode, row 6 is highlighted and its neighbour row 5 is not.
    C<RadioButton>("bpSgnfSGNF").Checked = true;
    Assert.Equal(yellow, colour(6, 0));
    Assert.NotEqual(yellow, colour(5, 0));
    C<RadioButton>("bpSgnfRP").Checked = true;
    EphCalcPlanet chart = (EphCalcPlanet)Field("pChart");
    // In RP mode, this picks the first cusp whose first sgnfBL entry is the day lord or the lagna
    // sign lord; First throws if no cusp qualifies. Its cell in column 4 is yellow while its
    // column 0 is not.
    int withDayLord = Enumerable.Range(0, 12).First(c => chart.pCusps[c].sgnfBL[0] == chart.pRPInfo.dayLord || chart.pCusps[c].sgnfBL[0] == chart.pRPInfo.lagnaSnLord);
    Assert.Equal(yellow, colour(withDayLord, 4));
    Assert.NotEqual(yellow, colour(withDayLord, 0));
    // Selecting None removes the highlight that SGNF mode put on row 6.
    C<RadioButton>("bpSgnfNone").Checked = true;
    Assert.NotEqual(yellow, colour(6, 0));
  }

  [Fact]
  public void EventChoiceLoadsItsHelpAndRangeSetsTheNumberLimit()
  {
    C<ComboBox>("bpEventName").SelectedIndex = 1;
    Assert.StartsWith("Job:", C<RichTextBox>("bpHelpView").Text);
    // Range index 1 raises the number's maximum to 2193 and index 0 returns it to 249, the lengths
    // of the two sub-lord tables.
    C<ComboBox>("bpZenrolorMax").SelectedIndex = 1;
    Assert.Equal(2193, C<NumericUpDown>("bpZenrolorNumber").Maximum);
    C<ComboBox>("bpZenrolorMax").SelectedIndex = 0;
    Assert.Equal(249, C<NumericUpDown>("bpZenrolorNumber").Maximum);
  }

  [Fact]
  public void NewCustomerAndNotesMenu()
  {
    C<TextBox>("bpCustName").Text = "Someone";
    Click(C<Button>("bpNewCustData"));
    // The new-customer button resets the name to its default text.
    Assert.Equal("CustomerName", C<TextBox>("bpCustName").Text);
    ContextMenuStrip menu = C<RichTextBox>("bpRtfNotes").ContextMenuStrip;
    menu.Items["NotesMenuPasteDTPE"].PerformClick();
    Assert.Contains("Chennai Marriage", C<RichTextBox>("bpRtfNotes").Text);
    menu.Show(C<RichTextBox>("bpRtfNotes"), Point.Empty);
    // With nothing selected, Cut is disabled; after the notes page (tab 3) is shown and four
    // characters are selected, Copy is enabled.
    Assert.False(menu.Items["NotesMenuCut"].Enabled);
    menu.Close();
    ((TabControl)form.Controls[0]).SelectedIndex = 3;
    C<RichTextBox>("bpRtfNotes").Select(0, 4);
    menu.Show(C<RichTextBox>("bpRtfNotes"), Point.Empty);
    Assert.True(menu.Items["NotesMenuCopy"].Enabled);
    menu.Close();
  }

  [Fact]
  public void SaveWritesNothingWhenCancelledAndTheNotesBesideTheData()
  {
    SaveFileDialog dialog = (SaveFileDialog)Field("bpSaveFileDlg");
    // A GUID in the name guarantees that no file of that name exists beforehand, so the cancel
    // check is meaningful.
    C<TextBox>("bpCustName").Text = "Saved" + Guid.NewGuid().ToString("N");
    C<RichTextBox>("bpRtfNotes").Text = "Some notes";
    // Clicking Save blocks inside a modal dialog. The UI-thread timer fires within that loop,
    // finds the newest open form other than the main one, stops, and presses its accept or cancel
    // button exactly once.
    Func<bool, string> save = accept =>
    {
      Timer timer = new Timer { Interval = 200 };
      timer.Tick += (s, e) =>
      {
        Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form);
        if (shown == null) return;
        timer.Stop();
        (accept ? shown.AcceptButton : shown.CancelButton).PerformClick();
      };
      timer.Start();
      Click(C<Button>("bpSaveCustData"));
      timer.Dispose();
      // The dialog's FileName is read after it closes, so it is available in both the cancelled
      // and the saved cases.
      return dialog.FileName;
    };
    string cancelled = save(false);
    Assert.False(File.Exists(cancelled), cancelled);
    string saved = save(true);
    // The saved XML's root Name attribute holds the customer name, and the notes go to an .rtf
    // file with the same base path.
    Assert.Equal(C<TextBox>("bpCustName").Text, new XmlDocument { InnerXml = File.ReadAllText(saved) }.DocumentElement.GetAttribute("Name"));
    Assert.Contains("Some notes", File.ReadAllText(Path.ChangeExtension(saved, "rtf")));
    File.Delete(saved);
    File.Delete(Path.ChangeExtension(saved, "rtf"));
  }

  [Fact]
  public void PlaceFinderFillsTheQueryFields()
  {
    // Choosing country, state and place copies the place's details into the query fields:
    // longitude 74.0, direction index 1, zone relation index 1 and a 5-hour offset.
    C<ComboBox>("cCountry").SelectedItem = "USA";
    C<ComboBox>("cState").SelectedItem = "New York";
    C<ComboBox>("cPlace").Text = "New York";
    Assert.Equal("New York", C<TextBox>("bpPlaceName").Text);
    Assert.Equal("74.0", C<TextBox>("bpLongitude").Text);
    Assert.Equal(1, C<ComboBox>("bpLongDir").SelectedIndex);
    Assert.Equal(1, C<ComboBox>("bpTzUT").SelectedIndex);
    Assert.Equal(5, C<DateTimePicker>("bpTimeZone").Value.Hour);
  }

  [Fact]
  public void PlaceEditorAddsModifiesDeletesAndSetsDefault()
  {
    // Reloads the file from disk on each call, so each assertion sees what the form has actually
    // written.
    Func<XmlDocument> file = () => { XmlDocument d = new XmlDocument(); d.Load("Data/Places.xml"); return d; };
    C<ComboBox>("cCountryDB").SelectedItem = "India";
    C<ComboBox>("cStateDB").Text = "Kerala";
    C<TextBox>("cPlaceDB").Text = "Kochi";
    C<TextBox>("bpLatitude").Text = "9.97";
    Click(C<Button>("cAddPlace"));
    ListBox list = C<ListBox>("cPlaceListDB");
    Assert.Equal("Kochi", list.Items[0]);
    // The new place becomes the fourth Place element (index 3), so three were present before;
    // index 3 also becomes the Default attribute once Kochi is set as default.
    Assert.Equal("9.97", ((XmlElement)file().GetElementsByTagName("Place")[3]).GetAttribute("Latitude"));
    list.SelectedIndex = 0;
    C<TextBox>("bpLatitude").Text = "10";
    Click(C<Button>("cModifyPlace"));
    Assert.Equal("10", ((XmlElement)file().GetElementsByTagName("Place")[3]).GetAttribute("Latitude"));
    list.SelectedIndex = 0;
    Click(C<Button>("cSetDefaultPlaceDB"));
    Assert.Equal("3", file().DocumentElement.GetAttribute("Default"));
    // Clearing the place name and switching state lets index 0 of the list refer to a Tamil Nadu
    // place.
    C<ComboBox>("cTimeZoneList").SelectedIndex = 0;
    C<TextBox>("cPlaceDB").Text = "";
    C<ComboBox>("cStateDB").SelectedItem = "Tamil Nadu";
    list.SelectedIndex = 0;
    Click(C<Button>("cDeletePlaceDB"));
    // Deleting that place leaves three elements. Because it came before Kochi, Kochi moves to
    // index 2 and Default is lowered from 3 to 2 to follow it.
    Assert.Equal(3, file().GetElementsByTagName("Place").Count);
    Assert.Equal("2", file().DocumentElement.GetAttribute("Default"));
    Assert.Equal("Kochi", ((XmlElement)file().GetElementsByTagName("Place")[2]).GetAttribute("Name"));
  }

  [Fact]
  public void PrintWritesThePdfAndTheFourBitmaps()
  {
    // With no chart calculated, printing must not produce the PDF.
    File.Delete("Reports/HoraryEvent0.pdf");
    Click(C<Button>("bpResultsPrint"));
    Assert.False(File.Exists("Reports/HoraryEvent0.pdf"));
    Calculate();
    C<TextBox>("bpCustName").Text = "Printed";
    Click(C<Button>("bpResultsPrint"));
    // A second print writes to the same fixed PDF name; the file must still be a valid PDF.
    Click(C<Button>("bpResultsPrint"));
    Assert.StartsWith("%PDF", File.ReadAllText("Reports/HoraryEvent0.pdf").Substring(0, 4));
    // Each view is also saved as a bitmap named from the customer name plus the view name, and
    // must be larger than 1000 bytes.
    foreach (string view in new[] { "HoraryChart_si", "TransitChart_si", "ResultsAnalysis", "ResultsSgnf" })
      Assert.True(new FileInfo("Reports/Printed" + view + ".bmp").Length > 1000, view);
  }
}
