/*
 * Drives a horary chart form: the query's place, time and zone are read from the controls, an
 * EphCalcPlanet chart is cast, and its analysis, cusp significator lists and dasa tree are filled
 * into two grids and a tree. A second chart, for the event date and time, is recast whenever those
 * pickers change. It uses the first chart's coordinates, and its dasa lords are added to the same
 * CZenrolorAnalysis that the cell painter and the PDF print read. pChart stays null until
 * Calculate runs, and the transit update and print return early while it is null. Customer data is
 * saved as XML attributes plus an rtf notes file, and printing also writes bitmaps of the views
 * under Reports.
 */
namespace KpHorary
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using System.Linq;
    using System.Xml;
    using AstroGui;
    using DateUtil;
    using EphCalc;
    using ZenrolorAnalysis;
    using KpHoraryAnalysis;
    using VedicBpBaseSettings;
    using VedicBpUtil;
    
    public partial class KpHoraryForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chart of the query moment; null until bpCalculate_Click runs, which UpdateTransitChart
        /// and bpResultsPrint_Click check before doing anything.
        /// </summary>
        private EphCalcPlanet pChart;
        /// <summary>
        /// Two views per chart: the ones built with false draw when chartStyle is 1, the ones built
        /// with true otherwise; each pair points at one shared chart object.
        /// </summary>
        private ChartView pChartSI, pChartNI, pChartSITr, pChartNITr;
        /// <summary>
        /// Shared by the cusp painter, the event setup and the print path, so selections added here
        /// reach all three.
        /// </summary>
        private CZenrolorAnalysis pZenrolorAnalysis;
        private CKpHoraryAnalysis pKpHoraryAnalysis;
        private VedicBaseSettings pBaseSettings;
        private PlaceFinder pGetPlace;
        private PlaceDB pPlaceDB;
        private CuspSgnf pCuspSgnf;
        /// <summary>
        /// Style 1 picks the view built with false, any other value the other; set from the style
        /// combo's index plus one.
        /// </summary>
        private int chartStyle;
        /// <summary>
        /// Index into pKpHoraryAnalysis.pEvents, taken from bpEventName when calculating, printing
        /// and changing the selection.
        /// </summary>
        private int eventId;

        public KpHoraryForm()
        {
            InitializeComponent();
            pBaseSettings = new VedicBaseSettings();
            // Relation choices are the cusp numbers as strings, one to eObject.NB_CUSPS, and must
            // be in the list before it is copied into bpRotate.
            for (int house = 1; house <= eObject.NB_CUSPS; house++)
                pBaseSettings.pRelationList.Add(house.ToString());
            bpRotate.Items.AddRange(pBaseSettings.pRelationList.ToArray());
            pZenrolorAnalysis = new CZenrolorAnalysis();
            // Event and place files are opened by relative path, so they are looked up under the
            // working directory, while the save dialog starts under Application.StartupPath.
            pKpHoraryAnalysis = new CKpHoraryAnalysis("Data/Events.xml");
            foreach (sMuhEventInfo info in pKpHoraryAnalysis.pEvents)
                bpEventName.Items.Add(info.eventName);
            pChartSI = new ChartView(false);
            pChartNI = new ChartView(true);
            pChartSITr = new ChartView(false);
            pChartNITr = new ChartView(true);
            pCuspSgnf = new CuspSgnf(pZenrolorAnalysis);
            pGetPlace = new PlaceFinder(this, pBaseSettings, cCountry, cState, cPlace);
            pPlaceDB = new PlaceDB(this, pBaseSettings, pGetPlace, "Data/Places.xml", cCountryDB, cStateDB, cPlaceDB, cPlaceListDB, cTimeZoneList);
            SetQueryPlace((sPlaceDesc)pBaseSettings.pDefPlaceDesc);
            // Initial selections come last because setting SelectedIndex to 0 on an empty combo
            // throws; every list must be filled first, and Events.xml must give at least one
            // event.
            bpEventName.SelectedIndex = 0;
            bpZenrolorMax.SelectedIndex = 0;
            bpRotate.SelectedIndex = 0;
            bpOptionsChartStyle.SelectedIndex = 0;
        }

        public void SetQueryPlace(sPlaceDesc place)
        {
            bpPlaceName.Text = place.name;
            // The sign moves into the direction combo, index 1 for negative: a latitude of -12.5
            // shows as 12.5 with index 1, and 13 shows as 13.0 through the 0.0### format.
            bpLatitude.Text = Math.Abs(place.latitude).ToString("0.0###");
            bpLatDir.SelectedIndex = place.latitude < 0 ? 1 : 0;
            bpLongitude.Text = Math.Abs(place.longitude).ToString("0.0###");
            bpLongDir.SelectedIndex = place.longitude < 0 ? 1 : 0;
            SetTimeZone(place.timeZone);
        }

        public void SetTimeZone(double hours)
        {
            // The zone is held as a time of day on today's date: 5.5 hours becomes 05:30 with
            // direction 0, and -3.5 becomes 03:30 with direction 1. GetQueryPlace reads back only
            // TimeOfDay, so offsets of 24 hours or more do not round-trip.
            bpTimeZone.Value = DateTime.Today.AddHours(Math.Abs(hours));
            bpTzUT.SelectedIndex = hours < 0 ? 1 : 0;
        }

        public sPlaceDesc GetQueryPlace()
        {
            sPlaceDesc place = new sPlaceDesc();
            place.name = bpPlaceName.Text;
            // double.Parse uses the current culture and throws FormatException on text it can't
            // read, and that exception reaches the Calculate handler.
            place.latitude = double.Parse(bpLatitude.Text) * (bpLatDir.SelectedIndex == 1 ? -1 : 1);
            place.longitude = double.Parse(bpLongitude.Text) * (bpLongDir.SelectedIndex == 1 ? -1 : 1);
            // Reverses SetTimeZone: 03:30 with direction 1 gives -3.5.
            place.timeZone = bpTimeZone.Value.TimeOfDay.TotalHours * (bpTzUT.SelectedIndex == 1 ? -1 : 1);
            return place;
        }

        private static string PlanetNames(byte[] planets)
        {
            // Space-separated short names of the planet ids; an empty array gives an empty string.
            return string.Join(" ", planets.Select(p => EphStrings.DisplayNames.GetPlanetShortName(p)));
        }

        private static string DasaText(int lordId, double endDate)
        {
            // Lord short name followed by the period's end, a Julian day converted to a yyyy-MM-dd
            // date.
            return EphStrings.DisplayNames.GetPlanetShortName(lordId) + "  until " + DateConv.FromJulianDay(endDate).ToString("yyyy-MM-dd");
        }

        private void bpCalculate_Click(object sender, System.EventArgs e)
        {
            sPlaceDesc place = GetQueryPlace();
            // The zone picker's value and its sign flag both go to LocalToUT, the same call
            // UpdateTransitChart makes for the event pickers.
            DateTime ut = DateConv.LocalToUT(bpDate.Value, bpTime.Value, bpTimeZone.Value, bpTzUT.SelectedIndex == 1);
            // The zenrolor number's upper bound follows the max combo, the same 249 or 2193 choice
            // that bpZenrolorMax_SelectedIndexChanged sets on the number box.
            pChart = new EphCalcPlanet(ut, place.latitude, place.longitude, pBaseSettings.GetDefaultAyanamsa(),
                                       (int)bpZenrolorNumber.Value, bpZenrolorMax.SelectedIndex == 1 ? 2193 : 249);
            // Both views of the query chart share this object, so switching the style only changes
            // how it is drawn.
            pChartSI.pChart = pChartNI.pChart = pChart;
            eventId = bpEventName.SelectedIndex;
            // The event is set on the analysis before the RP selection is added and before the
            // table is read.
            pKpHoraryAnalysis.SetEvent(eventId, pZenrolorAnalysis);
            sRPInfo rp = pChart.pRPInfo;
            sZenrolorAnalysisObj rpObj = new sZenrolorAnalysisObj();
            rpObj.type = eObjectType.OBJECT_TYPE_PLANET;
            // The RP selection is seven planet ids: the lagnaSn, lagnaSt and lagnaSb lords, the
            // same three for the moon, and the day lord.
            rpObj.idList = new ArrayList(new byte[] { rp.lagnaSnLord, rp.lagnaStLord, rp.lagnaSbLord,
                                                      rp.moonSnLord, rp.moonStLord, rp.moonSbLord, rp.dayLord });
            pZenrolorAnalysis.AddSelected(rpObj);
            string[] table = pZenrolorAnalysis.GetEventAnalysis(pChart);
            bpResultsTabAnalysisAnalysis.Rows.Clear();
            // The first and last entries are not grid rows; the ones between go in rows of six.
            // With 14 entries, i takes 1 and then 7, filling entries 1 to 12, and stops at 13,
            // which becomes the last cell of the Rem row.
            for (int i = 1; i < table.Length - 1; i += 6)
                bpResultsTabAnalysisAnalysis.Rows.Add(table.Skip(i).Take(6).ToArray());
            bpResultsTabAnalysisAnalysis.Rows.Add("Rem", "", "", "", "", table[table.Length - 1]);
            bpResultsSgnfView.Rows.Clear();
            foreach (sCuspInfo c in pChart.pCusps)
                bpResultsSgnfView.Rows.Add((c.id + 1).ToString(), PlanetNames(c.sgnfPCO), PlanetNames(c.sgnfOCC),
                                           PlanetNames(c.sgnfPCBL), PlanetNames(c.sgnfBL));
            pVDasaTree.Nodes.Clear();
            // Each dasa becomes a top node with its bhuktis as children.
            foreach (sDasaInfo d in pChart.pVDasaInfo.pDasaInfo)
            {
                TreeNode node = pVDasaTree.Nodes.Add(DasaText(d.lordId, d.endDate));
                foreach (sBhuktiInfo b in d.pBhuktiInfo)
                    node.Nodes.Add(DasaText(b.lordId, b.endDate));
            }
            // The transit is rebuilt from the new chart's coordinates after the grids are filled,
            // then the main chart is repainted.
            UpdateTransitChart();
            bpResultsChart.Refresh();
        }

        // The transit chart of the event date and time at the query's place, and the dasa,
        // bhukti, antara and sookshma lords of that moment as the one DBAS selection, empty past
        // the dasas' 120 years.
        private void UpdateTransitChart()
        {
            // Date and time changes made before any chart is cast do nothing.
            if (pChart == null)
                return;
            DateTime ut = DateConv.LocalToUT(bpEventDate.Value, bpEventTime.Value, bpTimeZone.Value, bpTzUT.SelectedIndex == 1);
            // Coordinates come from the cast chart, not from the place fields, so place edits made
            // after Calculate do not move the transit; the zenrolor number and max are 0.
            EphCalcPlanet pTransit = new EphCalcPlanet(ut, pChart.latitude, pChart.longitude, pBaseSettings.GetDefaultAyanamsa(), 0, 0);
            pChartSITr.pChart = pChartNITr.pChart = pTransit;
            sZenrolorAnalysisObj dbas = new sZenrolorAnalysisObj();
            dbas.type = eObjectType.OBJECT_TYPE_DBAS;
            // A null from GetDBASLords becomes an empty list, so AddSelected still gets an idList.
            dbas.idList = new ArrayList(pChart.GetDBASLords(pTransit.jdUT) ?? new byte[0]);
            pZenrolorAnalysis.AddSelected(dbas);
            bpTransitChart.Refresh();
            // Invalidating the significator grid makes its cells run CellPainting again after the
            // selection changes.
            bpResultsSgnfView.Invalidate();
        }

        private void ReleaseResources()
        {
            // Dispose calls this first; only the base settings are released here.
            pBaseSettings.Dispose();
        }

        private void NotesMenuPasteDTPE_Click(object sender, System.EventArgs e)
        {
            // Replaces the notes' selection, or inserts at the caret, with one line: the query
            // date, the time such as 14:05:09, the place name and the event name.
            bpRtfNotes.SelectedText = bpDate.Value.ToString("yyyy-MM-dd ") + bpTime.Value.ToString("HH:mm:ss ")
                                      + bpPlaceName.Text + " " + bpEventName.Text + "\n";
        }

        private void bpOptionsChartStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Combo index 0 gives style 1 and the view built with false; index 1 gives style 2 and
            // the other view.
            chartStyle = (1 + bpOptionsChartStyle.SelectedIndex);
            bpResultsChart.Refresh();
        }

        private void bpResultsChart_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = null;
            g = e.Graphics;
            Rectangle pos = bpResultsChart.ClientRectangle;
            // Only style 1 picks pChartSI; every other value, including the field's initial 0,
            // draws pChartNI.
            if ((chartStyle == 1))
            {
                pChartSI.Draw(g, pos);
            }
            else
            {
                pChartNI.Draw(g, pos);
            }
        }

        private void bpResultsPrint_Click(object sender, System.EventArgs e)
        {
            PrintHoraryMain pPrt = null;
            // Nothing is printed before a chart is cast.
            if (pChart == null)
            {
                return;
            }
            // Refresh paints the status text at once, before the blocking print and file writes.
            bpResultsInfo.Text = "Printing..";
            bpResultsInfo.Refresh();
            pPrt = new PrintHoraryMain();
            // The event id and the style are read from the combos at print time.
            eventId = bpEventName.SelectedIndex;
            int chStyle = (1 + bpOptionsChartStyle.SelectedIndex);
            // Writes Reports/HoraryEvent followed by the event id and .pdf, then four bitmaps
            // named from bpCustName, such as Reports/CustomerNameHoraryChart_si.bmp; the Reports
            // folder must exist under the working directory.
            pPrt.PrintChart(pChart, eventId, pZenrolorAnalysis, chStyle);
            SaveChartViewAsBitmap(bpResultsChart, "ZENROLOR", "HoraryChart_si");
            SaveChartViewAsBitmap(bpTransitChart, "Transit", "TransitChart_si");
            SaveGridViewAsBitmap(bpResultsTabAnalysisAnalysis, "ZENROLOR", "ResultsAnalysis");
            SaveGridViewAsBitmap(bpResultsSgnfView, "ZENROLOR", "ResultsSgnf");
            bpResultsInfo.Text = "Ready.";
        }

        private void bpNotesPopupMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IDataObject clipData = null;
            // Mono gives no data object for an empty clipboard.
            clipData = Clipboard.GetDataObject() ?? new DataObject();
            NotesMenuPaste.Enabled = clipData.GetDataPresent(DataFormats.Text);
            // Cut and Copy are enabled only while text is selected, and Paste only when the
            // clipboard holds text.
            if ((bpRtfNotes.SelectionLength == 0))
            {
                NotesMenuCut.Enabled = false;
                NotesMenuCopy.Enabled = false;
            }
            else
            {
                NotesMenuCut.Enabled = true;
                NotesMenuCopy.Enabled = true;
            }

            NotesMenuPasteDTPE.Enabled = true;
        }

        private void NotesMenuCopy_Click(object sender, System.EventArgs e)
        {
            bpRtfNotes.Copy();
        }

        private void NotesMenuCut_Click(object sender, System.EventArgs e)
        {
            bpRtfNotes.Cut();
        }

        private void NotesMenuPaste_Click(object sender, System.EventArgs e)
        {
            bpRtfNotes.Paste();
        }

        private void NotesMenuColor_Click(object sender, System.EventArgs e)
        {
            return;
        }

        private void bpNewCustData_Click(object sender, System.EventArgs e)
        {
            bpCustName.Text = "CustomerName";
            return;
        }

        private void bpSaveCustData_Click(object sender, System.EventArgs e)
        {
            XmlTextWriter w;
            string ms;
            string yFile = null;
            w = null;
            ms = null;
            string relStr = null;
            
            // The customer name becomes the default file name; the notes are saved beside it with
            // the extension rtf.
            bpSaveFileDlg.FileName = (bpCustName.Text + ".zenrolor");
            bpSaveFileDlg.InitialDirectory = (Application.StartupPath + "\\Data");
            // A cancelled dialog saves nothing.
            if (bpSaveFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            yFile = bpSaveFileDlg.FileName;
            // A null encoding makes the writer use UTF-8 and leave the encoding out of the
            // declaration.
            w = new XmlTextWriter(yFile, null);
            // Close in finally releases the file even if a write throws; the rtf is then not
            // written, because the exception leaves the method.
            try
            {
                w.Formatting = Formatting.Indented;
                w.WriteStartDocument();
                // Every value is stored as an attribute of the single KPHoraryData element.
                w.WriteStartElement("KPHoraryData");
                //
                // write the cust name
                //
                w.WriteAttributeString("Name", bpCustName.Text);
                //
                // write date fields
                //
                // Date is stored as year, month, day with colon separators, e.g. 2009:03:07; the
                // format strings carry the colons.
                ms = (bpDate.Value.Year.ToString("0000:") + bpDate.Value.Month.ToString("00:") + bpDate.Value.Day.ToString("00"));
                w.WriteAttributeString("Date", ms);
                //
                // Write some Time data
                //
                // Time is stored as hours, minutes, seconds, e.g. 14:05:09.
                ms = (bpTime.Value.Hour.ToString("00:") + bpTime.Value.Minute.ToString("00:") + bpTime.Value.Second.ToString("00"));
                w.WriteAttributeString("Time", ms);
                w.WriteAttributeString("PlaceName", bpPlaceName.Text);
                //
                // Write some place information
                //
                w.WriteAttributeString("Latitude", bpLatitude.Text);
                // Direction indexes are written with two digits, so index 1 is stored as 01.
                w.WriteAttributeString("LatitudeDir", bpLatDir.SelectedIndex.ToString("00"));
                w.WriteAttributeString("Longitude", bpLongitude.Text);
                w.WriteAttributeString("LongitudeDir", bpLongDir.SelectedIndex.ToString("00"));
                // The zone is written from the picker's clock fields, so 5.5 hours is stored as
                // 05:30:00, with its sign in TimeZoneDir.
                ms = (bpTimeZone.Value.Hour.ToString("00:") + bpTimeZone.Value.Minute.ToString("00:") + bpTimeZone.Value.Second.ToString("00"));
                w.WriteAttributeString("TimeZone", ms);
                w.WriteAttributeString("TimeZoneDir", bpTzUT.SelectedIndex.ToString("00"));
                //
                // write the event details
                //
                w.WriteAttributeString("EventName", bpEventName.SelectedItem.ToString());
                w.WriteAttributeString("Question", bpZenrolorQuestion.Text);
                w.WriteAttributeString("zenrolorNumber", bpZenrolorNumber.Value.ToString());
                // zenrolorMax is the selected index, 0 or 1, which chooses the 249 or 2193 range on load.
                w.WriteAttributeString("zenrolorMax", bpZenrolorMax.SelectedIndex.ToString());
                //
                // write the Relation details
                //
                w.WriteAttributeString("Relation", bpRelation.Text);
                // Rotate holds the settings' string for the selected rotation index, not the index
                // itself.
                relStr = pBaseSettings.GetRelationRotateString(bpRotate.SelectedIndex);
                w.WriteAttributeString("Rotate", relStr);
                w.WriteEndElement();
                w.Flush();
            }
            finally
            {
                w.Close();
            }
            //
            // write the Rtf file now , the extension of which 
            // replaces the 'zenrolor' in the FileName with 'rtf'
            yFile = System.IO.Path.ChangeExtension(yFile, "rtf");
            bpRtfNotes.SaveFile(yFile);
        }

        /// <summary>
        /// The search combos are forwarded to PlaceFinder and the database tab's controls to
        /// PlaceDB; both objects were built in the constructor with these same controls.
        /// </summary>
        private void cCountry_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pGetPlace.CountryChanged();
        }

        private void cState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pGetPlace.StateChanged();
        }

        private void cPlace_TextChanged(object sender, System.EventArgs e)
        {
            pGetPlace.PlaceTextChanged();
        }

        private void cCountryDB_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pPlaceDB.CountryChanged();
        }

        private void cAddPlace_Click(object sender, System.EventArgs e)
        {
            pPlaceDB.AddPlace();
        }

        private void cModifyPlace_Click(object sender, System.EventArgs e)
        {
            pPlaceDB.ModifyPlace();
        }

        private void cStateDB_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pPlaceDB.StateChanged();
        }

        private void cPlaceDB_TextChanged(object sender, System.EventArgs e)
        {
            pPlaceDB.PlaceTextChanged();
        }

        private void cPlaceListDB_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pPlaceDB.PlaceListItemChanged();
        }

        private void cTimeZoneList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            pPlaceDB.TimeZoneListChanged();
        }

        private void cSetDefaultPlaceDB_Click(object sender, System.EventArgs e)
        {
            pPlaceDB.UpdateDefaultPlace();
        }

        private void cDeletePlaceDB_Click(object sender, System.EventArgs e)
        {
            pPlaceDB.DeletePlace();
        }

        private void cCurDateTime_Click(object sender, System.EventArgs e)
        {
            bpDate.Value = DateTime.Now;
            bpTime.Value = DateTime.Now;
            return;
        }

        private void bpZenrolorMax_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Lowering Maximum below the current value makes NumericUpDown clamp it, so 1500
            // becomes 249 when switching to index 0.
            if ((bpZenrolorMax.SelectedIndex == 0))
            {
                bpZenrolorNumber.Minimum = 1;
                bpZenrolorNumber.Maximum = 249;
            }

            if ((bpZenrolorMax.SelectedIndex == 1))
            {
                bpZenrolorNumber.Minimum = 1;
                bpZenrolorNumber.Maximum = 2193;
            }

        }

        //
        // Get string from list of planets
        //
        private string GetPlanetSgnfListString(ArrayList pList)
        {
            string str = null;
            str = "";
            int index;
            byte val;
            byte val0 = eObject.ODD_ONE;
            for (index = 0; (index < pList.Count); index = (index + 1))
            {
                val = ((byte)(pList[index]));
                if ((val == eObject.ODD_ONE))
                {
                    if ((val0 == eObject.ODD_ONE))
                    {
                        str = (str + "--");
                    }

                    str = (str + "; ");
                }
                else
                {
                    int ne = 1 + val;
                    str = (str + (ne.ToString() + " "));
                }

                val0 = val;
            }

            return str;
        }

        private void bpTransitChart_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = null;
            g = e.Graphics;
            Rectangle pos = bpTransitChart.ClientRectangle;
            // Applies the same style rule as bpResultsChart_Paint, to the transit views.
            if ((chartStyle == 1))
            {
                pChartSITr.Draw(g, pos);
            }
            else
            {
                pChartNITr.Draw(g, pos);
            }
        }

        private void UpdateTransit()
        {
            return;
        }

        private void bpEventDate_ValueChanged(object sender, System.EventArgs e)
        {
            // Each change of the event date or time recasts the transit and its DBAS lords.
            UpdateTransitChart();
        }

        private void bpEventTime_ValueChanged(object sender, System.EventArgs e)
        {
            UpdateTransitChart();
        }

        private void bpResultsSgnfView_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
            // Cell drawing goes to pCuspSgnf, the same object SetHighLight drives, so the
            // highlight mode and the painting are handled in one place.
            pCuspSgnf.UpdateCuspSgnf(bpResultsSgnfView, e);
        }

        private void SetHighLight(eObjectHighlight hl)
        {
            // Each radio handler passes its own fixed mode, together with the grid that pCuspSgnf
            // works on.
            pCuspSgnf.SetHighLight(bpResultsSgnfView, hl);
        }

        private void bpSgnfRP_CheckedChanged(object sender, System.EventArgs e)
        {
            SetHighLight(eObjectHighlight.RP);
        }

        private void bpSgnfDBAS_CheckedChanged(object sender, System.EventArgs e)
        {
            SetHighLight(eObjectHighlight.DBAS);
        }

        private void bpSgnfSGNF_CheckedChanged(object sender, System.EventArgs e)
        {
            SetHighLight(eObjectHighlight.SGNF);
        }

        private void bpSgnfNone_CheckedChanged(object sender, System.EventArgs e)
        {
            SetHighLight(eObjectHighlight.NONE);
        }

        private void SaveChartViewAsBitmap(Label dg, string typeName, string viewName)
        {
            Bitmap bmImage;
            string fName;
            Graphics grx = null;
            bmImage = null;
            fName = null;
            
            // The status label gets the customer, view type and question as its caption and is
            // captured above the view. A 400 by 400 view under a 600 by 20 label gives a 400 by
            // 420 bitmap: the label is drawn into a 400 by 20 strip and the view starts at y 20.
            bpDefStatus.Text = ((((bpCustName.Text 
                            + ("    " + typeName)) 
                        + "      Question:") 
                    + bpZenrolorQuestion.Text));
            // The view's Graphics only supplies the resolution of the new bitmap.
            grx = dg.CreateGraphics();
            Size statusSize = bpDefStatus.Size;
            bmImage = new Bitmap(dg.ClientSize.Width, (dg.ClientSize.Height + statusSize.Height), grx);
            int wdt = Math.Min(dg.ClientSize.Width, statusSize.Width);
            Rectangle tCr = new Rectangle(0, 0, wdt, statusSize.Height);
            bpDefStatus.DrawToBitmap(bmImage, tCr);
            Rectangle gCr = new Rectangle(0, statusSize.Height, dg.ClientSize.Width, dg.ClientSize.Height);
            dg.DrawToBitmap(bmImage, gCr);
            //
            // Save the combined bitmap as a file
            //
            fName = (("Reports/" 
                        + (bpCustName.Text + viewName)) 
                    + ".bmp");
            bmImage.Save(fName, System.Drawing.Imaging.ImageFormat.Bmp);
            bmImage.Dispose();
            grx.Dispose();
            return;
        }

        private void SaveGridViewAsBitmap(DataGridView dg, string typeName, string viewName)
        {
            Bitmap bmImage;
            string fName;
            Graphics grx = null;
            bmImage = null;
            fName = null;
            
            bpDefStatus.Text = ((((bpCustName.Text 
                            + ("    " + typeName)) 
                        + "      Question:") 
                    + bpZenrolorQuestion.Text));
            Size statusSize = bpDefStatus.Size;
            Size oldSz = dg.Size;
            //
            // Setup the BitMap to be occupied by dg full form
            //
            // assume all rows are visible
            //
            Size gSz = dg.PreferredSize;
            //
            // for Width use the larger of the 2
            //
            if ((dg.Size.Width > gSz.Width))
            {
                gSz.Width = dg.Size.Width;
            }

            //
            // for Height use the larger of the 2
            //
            if ((dg.Size.Height > gSz.Height))
            {
                gSz.Height = dg.Size.Height;
            }

            dg.Size = gSz;
            grx = dg.CreateGraphics();
            bmImage = new Bitmap(dg.ClientSize.Width, (dg.ClientSize.Height + statusSize.Height), grx);
            int wdt = Math.Min(dg.ClientSize.Width, statusSize.Width);
            Rectangle tCr = new Rectangle(0, 0, wdt, statusSize.Height);
            bpDefStatus.DrawToBitmap(bmImage, tCr);
            Rectangle gCr = new Rectangle(0, statusSize.Height, dg.ClientSize.Width, dg.ClientSize.Height);
            dg.DrawToBitmap(bmImage, gCr);
            // The original size is restored once the bitmap is drawn.
            dg.Size = oldSz;
            //
            // Save the combined bitmap as a file
            //
            fName = (("Reports/" 
                        + (bpCustName.Text + viewName)) 
                    + ".bmp");
            bmImage.Save(fName, System.Drawing.Imaging.ImageFormat.Bmp);
            bmImage.Dispose();
            grx.Dispose();
            return;
        }

        private void bpEventName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string txtName = null;
            // Calculate and print read the combo again; here the id only selects the help file to
            // load.
            eventId = bpEventName.SelectedIndex;
            txtName = pKpHoraryAnalysis.GetEventHelpFileName(eventId);
            bpHelpView.LoadFile(txtName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Nested finally blocks make sure the base disposal and the tree's disposal run
                // even if releasing the settings throws.
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        this.pVDasaTree.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
