/*
 * Two place pickers over one shared list, pSettings.pPlacesList, where a place's id is its
 * position in that list. PlaceFinder filters the list by country, state and name prefix to fill
 * combo boxes, and hands a place whose name is typed exactly to the form. PlaceDB uses the same
 * filter to drive a list box. It loads the list from XML when constructed, and after each add,
 * modify, delete or default change it rewrites the whole file and refreshes both pickers.
 */
namespace AstroGui
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Xml;
    using KpHorary;
    using VedicBpBaseSettings;
    using VedicBpUtil;

    /// <summary>
    /// The place finder: a country, its states, and the places of a state; a place chosen fills
    /// the query's place fields.
    /// </summary>
    public class PlaceFinder
    {
        protected KpHoraryForm pForm;

        protected VedicBaseSettings pSettings;

        protected ComboBox cCountry;

        protected ComboBox cState;

        /// <summary>
        /// This is null in PlaceDB, which overrides both methods that read it.
        /// </summary>
        private ComboBox cPlace;

        public PlaceFinder(KpHoraryForm form, VedicBaseSettings settings, ComboBox country, ComboBox state, ComboBox place)
        {
            pForm = form;
            pSettings = settings;
            cCountry = country;
            cState = state;
            cPlace = place;
        }

        protected sPlaceDesc Place(int id)
        {
            // Ids are list positions, so removing a place shifts every later id down by one.
            return (sPlaceDesc)pSettings.pPlacesList[id];
        }

        // The ids of the chosen country's and state's places whose name starts with the filter.
        protected ArrayList Matches(string filter)
        {
            ArrayList ids = new ArrayList();
            // Country and state must match exactly and case-sensitively, while the name prefix
            // ignores case: filter "ab" matches "Abcde". An empty filter matches every place of
            // the state.
            for (int id = 0; id < pSettings.pPlacesList.Count; id++)
                if (Place(id).country == cCountry.Text && Place(id).state == cState.Text &&
                    Place(id).name.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
                    ids.Add(id);
            return ids;
        }

        public void FillCountries()
        {
            // Only countries not yet listed are appended; existing items are never removed.
            foreach (sPlaceDesc p in pSettings.pPlacesList)
                if (!cCountry.Items.Contains(p.country))
                    cCountry.Items.Add(p.country);
        }

        public void CountryChanged()
        {
            // States are rebuilt for the chosen country in the order they first appear in the
            // list.
            cState.Items.Clear();
            foreach (sPlaceDesc p in pSettings.pPlacesList)
                if (p.country == cCountry.Text && !cState.Items.Contains(p.state))
                    cState.Items.Add(p.state);
        }

        public virtual void StateChanged()
        {
            cPlace.Items.Clear();
            foreach (int id in Matches(""))
                cPlace.Items.Add(Place(id).name);
        }

        public virtual void PlaceTextChanged()
        {
            // After the case-insensitive prefix filter, a place is applied only when its name
            // equals the text exactly. If several places in the state share that name, each is
            // applied in turn and the last one stays.
            foreach (int id in Matches(cPlace.Text))
                if (Place(id).name == cPlace.Text)
                    pForm.SetQueryPlace(Place(id));
        }
    }

    /// <summary>
    /// The place editor: lists a state's places filtered by the typed name, adds, modifies and
    /// deletes places with the query's place fields, sets the default place, and keeps them in an
    /// XML file (Places, Default attribute, Place elements).
    /// </summary>
    public class PlaceDB : PlaceFinder
    {
        private PlaceFinder pFinder;

        private string fileName;

        private TextBox cPlaceDB;

        private ListBox cPlaceListDB;

        private ComboBox cTimeZoneList;

        private ArrayList shownIds = new ArrayList();

        public PlaceDB(KpHoraryForm form, VedicBaseSettings settings, PlaceFinder finder, string fileName,
                       ComboBox country, ComboBox state, TextBox place, ListBox placeList, ComboBox timeZoneList)
            : base(form, settings, country, state, null)
        {
            pFinder = finder;
            this.fileName = fileName;
            cPlaceDB = place;
            cPlaceListDB = placeList;
            cTimeZoneList = timeZoneList;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            // Loaded places are appended after any already in the shared list.
            foreach (XmlElement el in doc.GetElementsByTagName("Place"))
            {
                sPlaceDesc p = new sPlaceDesc();
                p.name = el.GetAttribute("Name");
                p.state = el.GetAttribute("State");
                p.country = el.GetAttribute("Country");
                // XmlConvert reads numbers in the invariant form that Save writes back.
                p.latitude = XmlConvert.ToDouble(el.GetAttribute("Latitude"));
                p.longitude = XmlConvert.ToDouble(el.GetAttribute("Longitude"));
                p.timeZone = XmlConvert.ToDouble(el.GetAttribute("TimeZone"));
                pSettings.pPlacesList.Add(p);
            }
            // Default is a list position, so it must be a valid index once the places are loaded.
            SetDefault(XmlConvert.ToInt32(doc.DocumentElement.GetAttribute("Default")));
            FillCountries();
            // Both pickers read the same list but fill their own country combos.
            pFinder.FillCountries();
            foreach (TimeZoneInfo tz in TimeZoneInfo.GetSystemTimeZones())
                cTimeZoneList.Items.Add(tz);
        }

        private void SetDefault(int id)
        {
            pSettings.defPlaceId = id;
            pSettings.pDefPlaceDesc = Place(id);
        }

        private void Save()
        {
            // A null encoding writes UTF-8, and the file is overwritten whole from the current
            // list.
            XmlTextWriter w = new XmlTextWriter(fileName, null);
            w.Formatting = Formatting.Indented;
            w.WriteStartDocument();
            w.WriteStartElement("Places");
            w.WriteAttributeString("Default", pSettings.defPlaceId.ToString());
            foreach (sPlaceDesc p in pSettings.pPlacesList)
            {
                w.WriteStartElement("Place");
                w.WriteAttributeString("Name", p.name);
                w.WriteAttributeString("State", p.state);
                w.WriteAttributeString("Country", p.country);
                w.WriteAttributeString("Latitude", XmlConvert.ToString(p.latitude));
                w.WriteAttributeString("Longitude", XmlConvert.ToString(p.longitude));
                w.WriteAttributeString("TimeZone", XmlConvert.ToString(p.timeZone));
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.Close();
            // The refresh comes after the write so that new or renamed entries show in both
            // pickers and in the editor list.
            FillCountries();
            pFinder.FillCountries();
            StateChanged();
        }

        public override void StateChanged()
        {
            // shownIds maps list box rows to place ids; it is rebuilt together with the items so
            // SelectedId stays aligned.
            shownIds = Matches(cPlaceDB.Text);
            cPlaceListDB.Items.Clear();
            foreach (int id in shownIds)
                cPlaceListDB.Items.Add(Place(id).name);
        }

        public override void PlaceTextChanged()
        {
            // Typing a name here refilters the list instead of choosing a place.
            StateChanged();
        }

        // The id of the place chosen in the list, or -1.
        private int SelectedId()
        {
            // Relies on shownIds holding ids in the same order as the list box rows.
            return cPlaceListDB.SelectedIndex < 0 ? -1 : (int)shownIds[cPlaceListDB.SelectedIndex];
        }

        public void PlaceListItemChanged()
        {
            if (SelectedId() >= 0)
                pForm.SetQueryPlace(Place(SelectedId()));
        }

        public void TimeZoneListChanged()
        {
            // BaseUtcOffset ignores daylight saving: a zone at +05:30 gives 5.5.
            pForm.SetTimeZone(((TimeZoneInfo)cTimeZoneList.SelectedItem).BaseUtcOffset.TotalHours);
        }

        public void AddPlace()
        {
            // Coordinates and zone come from the query fields, the name from the text box, and
            // country and state from this editor's combos; duplicates are not checked.
            sPlaceDesc p = pForm.GetQueryPlace();
            p.name = cPlaceDB.Text;
            p.state = cState.Text;
            p.country = cCountry.Text;
            pSettings.pPlacesList.Add(p);
            Save();
        }

        public void ModifyPlace()
        {
            int id = SelectedId();
            if (id < 0)
                return;
            sPlaceDesc p = pForm.GetQueryPlace();
            // Modify keeps the stored name, state and country and replaces only what the query
            // fields supply.
            p.name = Place(id).name;
            p.state = Place(id).state;
            p.country = Place(id).country;
            pSettings.pPlacesList[id] = p;
            Save();
        }

        public void DeletePlace()
        {
            int id = SelectedId();
            if (id < 0)
                return;
            // With default 5, deleting id 2 makes it 4, deleting 7 keeps 5, and deleting 5 makes
            // it 0.
            pSettings.pPlacesList.RemoveAt(id);
            // The default keeps its place, or falls back to the first when it is the one deleted.
            SetDefault(id == pSettings.defPlaceId ? 0 : pSettings.defPlaceId - (id < pSettings.defPlaceId ? 1 : 0));
            Save();
        }

        public void UpdateDefaultPlace()
        {
            if (SelectedId() < 0)
                return;
            // The default is stored as a list position and written as the Default attribute.
            SetDefault(SelectedId());
            Save();
        }
    }
}
