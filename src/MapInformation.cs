/*
 * Windows Forms panel where the user defines the map's coordinate reference in one of four ways:
 * an EPSG number, Proj4 text, a named projection with typed parameters, or a set of candidate
 * projections to be fitted. It also sets a geographic lon/lat system and a rounding step for
 * control marks. Each apply path rebuilds projList with MapProjection objects, and the rest of the
 * form reads projList[0] as the active projection. The apply paths also fill the read-only WKT box
 * and record last-valid parameters, which later refill the parameter boxes when the user switches
 * modes. Radio-button, combo-box and text-box handlers set each other's controls, so assigning a
 * control value in code often runs another handler, and several steps depend on that order.
 * MainForm reads results through the public properties and ValidateAllFields, and the form calls
 * back into MainForm.BTN_Fit_Click and Misc.redrawWorkingBox once a projected system is in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSGeo.OSR;


namespace ZalsaTec
{
    //**************************************************

    public class MapInformation : Form
    {
        /// <summary>
        /// Owner form, whose BTN_Fit_Click is invoked after map parameters or an EPSG value are
        /// applied from a real button click.
        /// </summary>
        MainForm mainForm;
        string ProjName;
        /// <summary>
        /// EPSG number of a projection applied through the EPSG path. Pick, Fit and Proj4 reset it
        /// to eValue, and ValidateAllFields re-applies it to projList[0] only when it is positive.
        /// </summary>
        int ProjEPSG;
        /// <summary>
        /// Filled by LookupGeogCS during ValidateAllFields, and eValue when no combo entry matches.
        /// LookupProjection only works when it is zero or more.
        /// </summary>
        int GeogEPSG;
        /// <summary>
        /// Zone number, negative for the southern hemisphere. The Proj4 parsers negate it on a
        /// "+south" token, and the text-box parser accepts -60..-1 and 1..60.
        /// </summary>
        int UTMzone;
        /// <summary>
        /// Last Proj4 text parsed by ReadMapvalsFromProj4 or LoadMapvalsFromProj4.
        /// ValidateAllFields also writes it, so it may hold an export rather than user input.
        /// </summary>
        string Proj4String;
        /// <summary>
        /// Working projection parameters in degrees, shared by the parse routines and the apply
        /// handlers. Each parse resets them to eValue first, so an absent or unparsable value reads
        /// as eValue instead of a stale number.
        /// </summary>
        double Lon_0;
        double Lat_0;
        double Lat_1;
        double Lat_2;
        double ScaleFactor;
        double Fe;                      // false easting
        double Fn;                      // false northing
        /// <summary>
        /// Values restored into the inputs when the user changes mode or picks a projection. They
        /// change only after a successful apply (SetLastValidMapParameters) or a Pick parameter
        /// that parsed, so a failed entry never overwrites them.
        /// </summary>
        int LastValidProjEPSG;
        int LastValidGeogEPSG;
        int LastValidUTMzone;
        double LastValidLon_0;
        double LastValidLat_0;
        double LastValidLat_1;
        double LastValidLat_2;
        string LastValidProj4String;
        /// <summary>
        /// The same -999 is passed as the default to GetProjParm, so "parameter absent from the
        /// SRS" and "never defined" compare equal to this one value.
        /// </summary>
        int eValue = -999;              // Error value to indicate that value has not been defined
        string eString = "";            // Error string
        /// <summary>
        /// Positions in CB_GeogCS of the four promoted geographic systems, set by
        /// LoadLonLatSystems. A system that is not found in the list gets 0, which is the "n/a"
        /// entry.
        /// </summary>
        int NAD27index;
        int NAD83index;
        int WGS72index;
        int WGS84index;
        /// <summary>
        /// Rounding step in minutes of arc, and 0 means no rounding. For example, "   2 Degrees"
        /// becomes 2 * 60 = 120.
        /// </summary>
        double roundLonLatMinutes;
        /// <summary>
        /// Set by TB_EpsgOrProj4Change when the active box is edited, and cleared by
        /// ApplyProj4String or ApplyEpsgValue. That handler sets one flag and clears the other, and
        /// ProjectionLayout_Leave reads both to remind the user.
        /// </summary>
        public bool proj4NotCommitted;
        public bool epsgNotCommitted;
        /// <summary>
        /// projList[0] is the projection read by every display and validation step. Fit mode holds
        /// one entry per successfully built candidate, while the EPSG, Proj4 and Pick apply paths
        /// leave a single entry.
        /// </summary>
        List<MapProjection> projList;
        Dictionary<MapParm,double> LastValidParms;
        Dictionary<MapParm, bool> ParmsNeeded;
        Dictionary<MapParm, bool> ParmsNeededForBestFit;
        /// <summary>
        /// Candidate dialog shown when RB_Fit is chosen. The Checked state of its CKB_Candidates
        /// boxes decides which parameter boxes are enabled and which projections Fit mode builds.
        /// </summary>
        ProjectionCandidates ProjCanForm;

        private System.Windows.Forms.GroupBox GB_Projection;
        private System.Windows.Forms.RadioButton RB_Fit;
        private System.Windows.Forms.RadioButton RB_Pick;
        private System.Windows.Forms.RadioButton RB_Proj4;
        private System.Windows.Forms.RadioButton RB_Epsg;
        private System.Windows.Forms.ComboBox CB_ProjNames;
        private System.Windows.Forms.TextBox TB_Proj4;
        private System.Windows.Forms.TextBox TB_Epsg;
        private System.Windows.Forms.Button BTN_ApplyProj4;
        private System.Windows.Forms.Button BTN_ApplyEpsg;
        private System.Windows.Forms.GroupBox GB_Map;
        private System.Windows.Forms.ComboBox CB_GeogCS;
        private System.Windows.Forms.Label LBL_GeogCS;
        private System.Windows.Forms.TextBox TB_utmZone;
        private System.Windows.Forms.TextBox TB_lat2;
        private System.Windows.Forms.TextBox TB_lat1;
        private System.Windows.Forms.TextBox TB_lat0;
        private System.Windows.Forms.TextBox TB_lon0;
        private System.Windows.Forms.Label LBL_utmZone;
        private System.Windows.Forms.Label LBL_lat2;
        private System.Windows.Forms.Label LBL_lat1;
        private System.Windows.Forms.Label LBL_lat0;
        private System.Windows.Forms.Label LBL_lon0;
        private System.Windows.Forms.Button BTN_ApplyMapParameters;
        private System.Windows.Forms.TextBox TB_BestFitText;
        private System.Windows.Forms.GroupBox GB_ControlMark;
        private System.Windows.Forms.Label LBL_Round;
        private System.Windows.Forms.ComboBox CB_Round;
        private System.Windows.Forms.RadioButton RB_Grid;
        private System.Windows.Forms.RadioButton RB_NoGrid;
        private System.Windows.Forms.Panel PNL_LayoutContainer;
        private System.Windows.Forms.GroupBox gb_wkt;
        private System.Windows.Forms.TextBox TB_wkt;
        /// <summary>
        /// Designer container that Dispose releases. InitializeComponent assigns nothing to it, so
        /// it stays null here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        //************************************
        public MapInformation(MainForm parent)                  // constructor
        {
            // Must run before everything else in the constructor, because every later step reads
            // or writes controls it creates.
            InitializeComponent(); // wires all the stuff generated in design tool

            mainForm = parent;
            projList =new List<MapProjection>();
            ProjCanForm = new ProjectionCandidates();
            // Starting from eValue makes every refill path show blank boxes until an apply records
            // real values.
            LastValidLon_0 = LastValidLat_0 = LastValidLat_1 = LastValidLat_2 = LastValidUTMzone = eValue;

            // The projections present in this app are populated here, in the Constructor

            // Set up the projection systems
            CB_ProjNames.Items.Clear();
            // Entry 0 is a placeholder. SelectedIndex 0 (or below 1) means no projection was
            // picked, and LookupProjection starts searching at index 1.
            CB_ProjNames.Items.Add("n/a");

            // Combo box for projection types
            foreach (string ls in MapProjection.ProjNames) CB_ProjNames.Items.Add(ls);
            // Changing the index from -1 to 0 fires CB_ProjNames_SelectedIndexChanged, which sets
            // the parameter boxes for the "n/a" entry.
            CB_ProjNames.SelectedIndex = 0;     // default

            //*** Combo box for Geographic Lon/Lat
            LoadLonLatSystems();

            //***  Projection parameters
            RB_Epsg.Checked = true;
            // Checking RB_Epsg on the previous line already ran RB_Changed, which cleared and
            // disabled the inputs and put LastValidProjEPSG (still 0 here) into TB_Epsg.
            BTN_ApplyEpsg.Enabled = false;      // until there is something to apply
            // projList was created empty a few lines up, so this block runs on every construction
            // and guarantees projList[0] has an SRS before UpdateMapParameterBoxes reads it.
            if (projList.Count == 0)
            {
                projList.Add(new MapProjection());
                // Writing the text fires TB_EpsgOrProj4Change, which enables BTN_ApplyEpsg and
                // sets epsgNotCommitted. ApplyEpsgValue clears the flag, and
                // EnableProjectionInputs below turns the button off again.
                TB_Epsg.Text = "102003";
                // Stored before the apply so that ApplyEpsgValue has a fallback code if this one
                // is not recognised.
                LastValidProjEPSG = 102003;
                // Passing this instead of the button makes BTN_ApplyEpsg_Click apply the value but
                // skip ValidateAllFields and MainForm's fit, which are not ready during
                // construction.
                BTN_ApplyEpsg_Click(this, null);
                // Seeds LastValidProj4String, which RB_Changed uses to refill TB_Proj4 and
                // ApplyProj4String uses as its fallback.
                Misc.ExportToProj4(ProjList[0].SRS,out LastValidProj4String);
                SetLastValidMapParameters(ProjList[0]);
            }

            PlaceControls();      // set Top, Height of projection and map parameter boxes

            // With RB_Epsg checked, this leaves the parameter boxes filled but disabled, as a
            // display of the seeded projection.
            UpdateMapParameterBoxes();      //  populates proj, geog parm fields and Enables/disables

            EnableProjectionInputs();
            BTN_ApplyMapParameters.Enabled = false;
            CB_GeogCS.Enabled = false;
           
            // LookupProjection passes this value to SetXYSRS; the apply handlers pass a literal
            // 1.0 instead.
            ScaleFactor = 1.0;                      // No scale reduction

            //***  Control mark layout
            CB_Round.SelectedIndex = 8;             // =  1 deg
            
            //
            // Tool tips
            //
            ToolTip Hint = new ToolTip();
            Hint.SetToolTip(TB_lat0, "Central latitude");
            Hint.SetToolTip(TB_lat1, "1st standard parallel (line of intersection)");
            Hint.SetToolTip(TB_lat2, "2nd standard parallel (line of line of intersection)");
            Hint.SetToolTip(TB_lon0, "Central longitude");
            // Matches the range enforced by LoadMapvalsFromTextBoxes, where a negative zone is
            // kept and marks the southern hemisphere.
            Hint.SetToolTip(TB_utmZone,"Integer from 1 thru 60, negative for southern hemisphere");
            Hint.SetToolTip(CB_GeogCS, "Defined by datum");
            Hint.SetToolTip(RB_Grid, "Map has a lon/lat graticule");
            Hint.SetToolTip(RB_NoGrid, "Map does not have a lon/lat graticule");
            Hint.SetToolTip(CB_Round, "Used when guessing at lon/lat values for new marks");
            Hint.SetToolTip(RB_Epsg, "Integer corresponding to desired projection+datum");
            Hint.SetToolTip(RB_Proj4, "Provide parameters in Proj4 format");
            Hint.SetToolTip(RB_Pick, "Choose from list of known projections");
            Hint.SetToolTip(RB_Fit, "Evaluate candidate projections using RMSE");
            // The labels reuse their box's tip text, so hovering over a label or its box shows the
            // same hint.
            Hint.SetToolTip(LBL_lat0, Hint.GetToolTip(TB_lat0));
            Hint.SetToolTip(LBL_lat1, Hint.GetToolTip(TB_lat1));
            Hint.SetToolTip(LBL_lat2, Hint.GetToolTip(TB_lat2));
            Hint.SetToolTip(LBL_lon0, Hint.GetToolTip(TB_lon0));
            Hint.SetToolTip(LBL_utmZone, Hint.GetToolTip(TB_utmZone));
            Hint.SetToolTip(LBL_GeogCS, Hint.GetToolTip(CB_GeogCS));
            Hint.SetToolTip(TB_BestFitText, Hint.GetToolTip(RB_Fit));
            Hint.SetToolTip(LBL_Round, Hint.GetToolTip(CB_Round));
        } // end of constructor
        //**************************
        public string RoundoffString
        {
            get
            {
                // Returns the display text exactly as stored, leading spaces included (for example
                // "   1 Degree"); callers must parse it themselves.
                return CB_Round.Text;
            }
        }
        public List<MapProjection> ProjList
        {
            get
            {
                return projList;
            }
            set
            {
                // Replaces the list object itself, so later handlers here clear and refill the
                // caller's list.
                projList = value;
            }
        }
        public Panel MapInfoHolder
        {
            get
            {
                // The panel that contains every group box of this form.
                return PNL_LayoutContainer;
            }
        }
        //*** Called from MainForm
        public bool RBProj4Checked
        {
            get
            {
                return RB_Proj4.Checked;
            }
            set
            {
                // Setting true from code fires RB_Changed just as a click would: other inputs are
                // cleared and TB_Proj4 is refilled with LastValidProj4String.
                RB_Proj4.Checked = value;
            }
        }
        public string TBProj4Text
        {
            get
            {
                return TB_Proj4.Text;
            }
            set
            {
                // Fires TB_EpsgOrProj4Change, which sets proj4NotCommitted only when RB_Proj4 is
                // checked.
                TB_Proj4.Text = value;
            }
        }
        public bool GridExists
        {
            get
            {
                // The designer starts RB_Grid checked, so this reads true until the user picks No
                // Grid.
                return RB_Grid.Checked;
            }
        }
        //** Called from various classes
        public double RoundLonLatMinutes
        {
            get
            {
                // Updated by CB_Round_SelectedIndexChanged and again by ValidateAllFields, both
                // with the same parsing rule.
                return roundLonLatMinutes;
            }
        }
        //*************************************
        void UpdateMapParameterBoxes()
        {
            // Shows the active SRS's parameters in the boxes and its WKT. It is called at
            // construction and after a successful Pick apply.
            string LocProj4;

            // No projection defined, presumably at the first Tab
            if ((projList.Count == 0) || (projList[0].SRS == null)
                || (Misc.ExportToProj4(projList[0].SRS, out LocProj4) != 0))
            {
                TB_lon0.Text = eString;
                TB_lat0.Text = eString;
                TB_lat1.Text = eString;
                TB_lat2.Text = eString;
                TB_utmZone.Text = eString;
                CB_ProjNames.SelectedIndex = 0;     // "n/a"
                // "n/a" has 3 characters, so Fill_WKT_Box shows it literally rather than treating
                // it as empty.
                Fill_WKT_Box("n/a");
                return;
            }

            // We are entering this form w/ a valid projection in hand
            LoadMapvalsFromProj4(projList[0].SRS);

            TB_lon0.Enabled = TB_lat0.Enabled = TB_lat1.Enabled = TB_lat2.Enabled = TB_utmZone.Enabled = true;
            // Parameters the SRS lacks stay at eValue from LoadMapvalsFromProj4 and appear as
            // blank boxes.
            if (Lon_0 != eValue) TB_lon0.Text = Convert.ToString(Lon_0);
            else TB_lon0.Text = eString;
            if (Lat_0 != eValue) TB_lat0.Text = Convert.ToString(Lat_0);
            else TB_lat0.Text = eString;
            if (Lat_1 != eValue) TB_lat1.Text = Convert.ToString(Lat_1);
            else TB_lat1.Text = eString;
            if (Lat_2 != eValue) TB_lat2.Text = Convert.ToString(Lat_2);
            else TB_lat2.Text = eString;
            if (UTMzone != eValue) TB_utmZone.Text = Convert.ToString(UTMzone);
            else TB_utmZone.Text = eString;
            // Pumps pending messages so the new values repaint before the WKT export and fill.
            Application.DoEvents();

            Fill_WKT_Box(projList[0].SRS);

            // Disable fields not needed for EPSG, Proj4, Pick
            if (RB_Epsg.Checked || RB_Pick.Checked || RB_Proj4.Checked)
            {
                // In EPSG, Proj4 and Pick modes the boxes become a read-only display of the SRS;
                // only Fit mode leaves them enabled here.
                TB_lon0.Enabled = TB_lat0.Enabled = TB_lat1.Enabled = TB_lat2.Enabled = TB_utmZone.Enabled = false;
            }

            Application.DoEvents();

        }// end of function UpdateMapParameterBoxes()
        //************************************
        void LoadLonLatSystems()
        {
            // Each entry is "number : name". GeogCStoEPSG and LookupGeogCS take the number as the
            // text before " :", so any added entry must keep that shape.
            string[] Geogs = new string[]
        {"3819 : HD1909","3821 : TWD67","3824 : TWD97","3889 : IGRS", "3906 : MGI 1901", 
        "4023 : MOLDREF99","4046 : RGRDC 2005","4055 : Popular Visualisation CRS","4075 : SREF98",
         "4081 : REGCAN95","4120 : Greek","4121 : GGRS87","4122 : ATS77", "4123 : KKJ", "4124 : RT90",
          "4125 : Samboja","4126 : LKS94 (ETRS89)","4127 : Tete","4128 : Madzansua","4129 : Observatario",
         "4130 : Moznet","4131 : Indian 1960","4132 : FD58","4133 : EST92","4134 : PSD93","4135 : Old Hawaiian",
         "4136 : St. Lawrence Island","4137 : St. Paul Island","4138 : St. George Island","4139 : Puerto Rico",
         "4140 : NAD83(CSRS98)","4141 : Israel","4142 : Locodjo 1965","4143 : Abidjan 1987","4144 : Kalianpur 1937",
         "4145 : Kalianpur 1962","4146 : Kalianpur 1975","4147 : Hanoi 1972","4148 : Hartebeesthoek94","4149 : CH1903",
         "4150 : CH1903+","4151 : CHTRF95","4152 : NAD83(HARN)","4153 : Rassadiran","4154 : ED50(ED77)",
         "4155 : Dabola 1981","4156 : S-JTSK","4157 : Mount Dillon","4158 : Naparima 1955","4159 : ELD79","4160 : Chos Malal 1914",
         "4161 : Pampa del Castillo","4162 : Korean 1985","4163 : Yemen NGN96","4164 : South Yemen","4165 : Bissau",
         "4166 : Korean 1995","4167 : NZGD2000","4168 : Accra","4169 : American Samoa 1962","4170 : SIRGAS 1995",
         "4171 : RGF93","4172 : POSGAR","4173 : IRENET95","4174 : Sierra Leone 1924","4175 : Sierra Leone 1968",
         "4176 : Australian Antarctic","4178 : Pulkovo 1942(83)","4179 : Pulkovo 1942(58)","4180 : EST97",
         "4181 : Luxembourg 1930","4182 : Azores Occidental 1939","4183 : Azores Central 1948","4184 : Azores Oriental 1940",
         "4185 : Madeira 1936","4188 : OSNI 1952","4189 : REGVEN","4190 : POSGAR 98","4191 : Albanian 1987",
         "4192 : Douala 1948","4193 : Manoca 1962","4194 : Qornoq 1927","4195 : Scoresbysund 1952","4196 : Ammassalik 1958",
         "4197 : Garoua","4198 : Kousseri","4199 : Egypt 1930","4200 : Pulkovo 1995","4201 : Adindan","4202 : AGD66",
         "4203 : AGD84","4204 : Ain el Abd","4205 : Afgooye","4206 : Agadez","4207 : Lisbon","4208 : Aratu","4209 : Arc 1950",
         "4210 : Arc 1960","4211 : Batavia","4212 : Barbados 1938","4213 : Beduaram","4214 : Beijing 1954","4215 : Belge 1950",
         "4216 : Bermuda 1957","4218 : Bogota 1975","4219 : Bukit Rimpah","4220 : Camacupa","4221 : Campo Inchauspe","4222 : Cape",
         "4223 : Carthage","4224 : Chua","4225 : Corrego Alegre 1970-72","4226 : Cote d'Ivoire","4227 : Deir ez Zor","4228 : Douala",
         "4229 : Egypt 1907","4230 : ED50","4231 : ED87","4232 : Fahud","4233 : Gandajika 1970","4234 : Garoua","4235 : Guyane Francaise",
         "4236 : Hu Tzu Shan 1950","4237 : HD72","4238 : ID74","4239 : Indian 1954","4240 : Indian 1975","4241 : Jamaica 1875",
         "4242 : JAD69","4243 : Kalianpur 1880","4244 : Kandawala","4245 : Kertau 1968","4246 : KOC","4247 : La Canoa","4248 : PSAD56",
         "4249 : Lake","4250 : Leigon","4251 : Liberia 1964","4252 : Lome","4253 : Luzon 1911","4254 : Hito XVIII 1963",
         "4255 : Herat North","4256 : Mahe 1971","4257 : Makassar","4258 : ETRS89","4259 : Malongo 1987","4260 : Manoca",
         "4261 : Merchich","4262 : Massawa","4263 : Minna","4264 : Mhast","4265 : Monte Mario","4266 : M'poraloko","4267 : NAD27",
         "4268 : NAD27 Michigan","4269 : NAD83","4270 : Nahrwan 1967","4271 : Naparima 1972","4272 : NZGD49","4273 : NGO 1948",
         "4274 : Datum 73","4275 : NTF","4276 : NSWC 9Z-2","4277 : OSGB 1936","4278 : OSGB70","4279 : OS(SN)80","4280 : Padang",
         "4281 : Palestine 1923","4282 : Pointe Noire","4283 : GDA94","4284 : Pulkovo 1942","4285 : Qatar 1974","4286 : Qatar 1948",
         "4287 : Qornoq","4288 : Loma Quintana","4289 : Amersfoort","4291 : SAD69","4292 : Sapper Hill 1943","4293 : Schwarzeck",
         "4294 : Segora","4295 : Serindung","4296 : Sudan","4297 : Tananarive","4298 : Timbalai 1948","4299 : TM65","4300 : TM75",
         "4301 : Tokyo","4302 : Trinidad 1903","4303 : TC(1948)","4304 : Voirol 1875","4306 : Bern 1938","4307 : Nord Sahara 1959",
         "4308 : RT38","4309 : Yacare","4310 : Yoff","4311 : Zanderij","4312 : MGI","4313 : Belge 1972","4314 : DHDN",
         "4315 : Conakry 1905","4316 : Dealul Piscului 1930","4317 : Dealul Piscului 1970","4318 : NGN","4319 : KUDAMS",
         "4322 : WGS 72","4324 : WGS 72BE","4326 : WGS 84","4463 : RGSPM06","4470 : RGM04","4475 : Cadastre 1997",
         "4483 : Mexican Datum of 1993","4490 : China Geodetic Coordinate System 2000","4555 : New Beijing","4558 : RRAF 1991",
         "4600 : Anguilla 1957","4601 : Antigua 1943","4602 : Dominica 1945","4603 : Grenada 1953","4604 : Montserrat 1958",
         "4605 : St. Kitts 1955","4606 : St. Lucia 1955","4607 : St. Vincent 1945","4608 : NAD27(76)","4609 : NAD27(CGQ77)",
         "4610 : Xian 1980","4611 : Hong Kong 1980","4612 : JGD2000","4613 : Segara","4614 : QND95","4615 : Porto Santo",
         "4616 : Selvagem Grande","4617 : NAD83(CSRS)","4618 : SAD69","4619 : SWEREF99","4620 : Point 58","4621 : Fort Marigot",
         "4622 : Guadeloupe 1948","4623 : CSG67","4624 : RGFG95","4625 : Martinique 1938","4626 : Reunion 1947","4627 : RGR92",
         "4628 : Tahiti 52","4629 : Tahaa 54","4630 : IGN72 Nuku Hiva","4631 : K0 1949","4632 : Combani 1950","4633 : IGN56 Lifou",
         "4634 : IGN72 Grand Terre","4635 : ST87 Ouvea","4636 : Petrels 1972","4637 : Perroud 1950","4638 : Saint Pierre et Miquelon 1950",
         "4639 : MOP78","4640 : RRAF 1991","4641 : IGN53 Mare","4642 : ST84 Ile des Pins","4643 : ST71 Belep","4644 : NEA74 Noumea",
         "4645 : RGNC 1991","4646 : Grand Comoros","4657 : Reykjavik 1900","4658 : Hjorsey 1955","4659 : ISN93","4660 : Helle 1954",
         "4661 : LKS92","4662 : IGN72 Grande Terre","4663 : Porto Santo 1995","4664 : Azores Oriental 1995","4665 : Azores Central 1995",
         "4666 : Lisbon 1890","4667 : IKBD-92","4668 : ED79","4669 : LKS94","4670 : IGM95","4671 : Voirol 1879","4672 : Chatham Islands 1971",
         "4673 : Chatham Islands 1979","4674 : SIRGAS 2000","4675 : Guam 1963","4676 : Vientiane 1982","4677 : Lao 1993","4678 : Lao 1997",
         "4679 : Jouik 1961","4680 : Nouakchott 1965","4681 : Mauritania 1999","4682 : Gulshan 303","4683 : PRS92","4684 : Gan 1970",
         "4685 : Gandajika","4686 : MAGNA-SIRGAS","4687 : RGPF","4688 : Fatu Iva 72","4689 : IGN63 Hiva Oa","4690 : Tahiti 79",
         "4691 : Moorea 87","4692 : Maupiti 83","4693 : Nakhl-e Ghanem","4694 : POSGAR 94","4695 : Katanga 1955","4696 : Kasai 1953",
         "4697 : IGC 1962 6th Parallel South","4698 : IGN 1962 Kerguelen","4699 : Le Pouce 1934","4700 : IGN Astro 1960",
         "4701 : IGCB 1955","4702 : Mauritania 1999","4703 : Mhast 1951","4704 : Mhast (onshore)","4705 : Mhast (offshore)",
         "4706 : Egypt Gulf of Suez S-650 TL","4707 : Tern Island 1961","4708 : Cocos Islands 1965","4709 : Iwo Jima 1945",
         "4710 : St. Helena 1971","4711 : Marcus Island 1952","4712 : Ascension Island 1958","4713 : Ayabelle Lighthouse",
         "4714 : Bellevue","4715 : Camp Area Astro","4716 : Phoenix Islands 1966","4717 : Cape Canaveral","4718 : Solomon 1968",
         "4719 : Easter Island 1967","4720 : Fiji 1986","4721 : Fiji 1956","4722 : South Georgia 1968","4723 : Grand Cayman 1959",
         "4724 : Diego Garcia 1969","4725 : Johnston Island 1961","4726 : Little Cayman 1961","4727 : Midway 1961","4728 : Pico de las Nieves 1984",
         "4729 : Pitcairn 1967","4730 : Santo 1965","4731 : Viti Levu 1916","4732 : Marshall Islands 1960","4733 : Wake Island 1952",
         "4734 : Tristan 1968","4735 : Kusaie 1951","4736 : Deception Island","4737 : Korea 2000","4738 : Hong Kong 1963","4739 : Hong Kong 1963(67)",
         "4740 : PZ-90","4741 : FD54","4742 : GDM2000","4743 : Karbala 1979","4744 : Nahrwan 1934","4745 : RD/83","4746 : PD/83","4747 : GR96",
         "4748 : Vanua Levu 1915","4749 : RGNC91-93","4750 : ST87 Ouvea","4751 : Kertau (RSO)","4752 : Viti Levu 1912","4753 : fk89","4754 : LGD2006",
         "4755 : DGN95","4756 : VN-2000","4757 : SVY21","4758 : JAD2001","4759 : NAD83(NSRS2007)","4760 : WGS 66","4761 : HTRS96","4762 : BDA2000",
         "4763 : Pitcairn 2006","4764 : RSRGD2000","4765 : Slovenia 1996","4801 : Bern 1898 (Bern)","4802 : Bogota 1975 (Bogota)","4803 : Lisbon (Lisbon)",
         "4804 : Makassar (Jakarta)","4805 : MGI (Ferro)","4806 : Monte Mario (Rome)","4807 : NTF (Paris)","4808 : Padang (Jakarta)","4809 : Belge 1950 (Brussels)",
         "4810 : Tananarive (Paris)","4811 : Voirol 1875 (Paris)","4813 : Batavia (Jakarta)","4814 : RT38 (Stockholm)","4815 : Greek (Athens)",
         "4816 : Carthage (Paris)","4817 : NGO 1948 (Oslo)","4818 : S-JTSK (Ferro)","4819 : Nord Sahara 1959 (Paris)","4820 : Segara (Jakarta)",
         "4821 : Voirol 1879 (Paris)","4823 : Sao Tome","4824 : Principe","4901 : ATF (Paris)","4902 : NDG (Paris)","4903 : Madrid 1870 (Madrid)",
         "4904 : Lisbon 1890 (Lisbon)","5013 : PTRA08","5132 : Tokyo 1892","5228 : S-JTSK/05","5229 : S-JTSK/05 (Ferro)","5233 : SLD99","5246 : GDBD2009",
         "5252 : TUREF","5264 : DRUKREF 03","5324 : ISN2004","5340 : POSGAR 2007","5354 : MARGEN","5360 : SIRGAS-Chile","5365 : CR05","5371 : MACARIO SOLIS",
         "5373 : Peru96","5381 : SIRGAS-ROU98","5393 : SIRGAS_ES2007.8","5451 : Ocotepeque 1935","5464 : Sibun Gorge 1922","5467 : Panama-Colon 1911",
         "5489 : RGAF09","5498 : NAD83","5499 : NAD83(HARN)","5500 : NAD83(NSRS2007)","5524 : Corrego Alegre 1961","5527 : SAD69(96)","5546 : PNG94",
         "5561 : Ukraine 2000","5593 : FEH2010","5628 : SWEREF99","5681 : DB_REF","7400 : NTF (Paris)","7404 : RT90","7406 : NAD27","7408 : Amersfoort",
         "7409 : ETRS89","7410 : PSD93","7414 : Tokyo","7423 : ETRS89"};

            CB_GeogCS.Items.Clear();
            CB_GeogCS.Items.Add("n/a");

            // Finds the first entry whose text contains the digits anywhere. Here "4267" first
            // occurs in "4267 : NAD27", and the other three searches likewise land on the WGS/NAD
            // entries shown.
            NAD27index = Array.FindIndex(Geogs, delegate(string cs) { return cs.Contains("4267"); });
            NAD83index = Array.FindIndex(Geogs, delegate(string cs) { return cs.Contains("4269"); });
            WGS72index = Array.FindIndex(Geogs, delegate(string cs) { return cs.Contains("4322"); });
            WGS84index = Array.FindIndex(Geogs, delegate(string cs) { return cs.Contains("4326"); });

            // Each array position is turned into a combo position. With all four found, they end
            // at 1 to 4 (NAD27, NAD83, WGS72, WGS84), which RB_Changed relies on when it selects
            // index 4.
            if (NAD27index > -1 )
            {
                CB_GeogCS.Items.Add(Geogs[NAD27index]);
                NAD27index = CB_GeogCS.Items.Count - 1;
            }
            else NAD27index = 0;
            if (NAD83index >-1)
            {
                CB_GeogCS.Items.Add(Geogs[NAD83index]);
                NAD83index = CB_GeogCS.Items.Count - 1;
            }
            else NAD83index = 0;
            if (WGS72index > -1 )
            {
                CB_GeogCS.Items.Add(Geogs[WGS72index]);
                WGS72index = CB_GeogCS.Items.Count - 1;
            }
            else WGS72index = 0;
            if (WGS84index > -1)
            {
                CB_GeogCS.Items.Add(Geogs[WGS84index]);
                WGS84index = CB_GeogCS.Items.Count - 1;
            }
            else WGS84index = 0;
            // The full list follows the promoted four, so those systems appear twice.
            // LookupGeogCS, scanning from the top, matches the promoted copy first.
            foreach (string gs in Geogs)
            {
                // Entries containing "4901" are left out of the combo, so they can never be chosen
                // or matched.
                if (!gs.Contains("4901")) CB_GeogCS.Items.Add(gs);
            }

            // This fires CB_GeogCS_SelectedIndexChanged, but projList is still empty at this point
            // in the constructor, so that handler does nothing.
            CB_GeogCS.SelectedIndex = 0;
        }
        //***************************
        void TB_EpsgOrProj4Change(object sender, EventArgs e)
        {
            // Handles TextChanged for both boxes, including text set from code. Pick mode writes
            // "n/a" into both boxes, but neither radio button is checked then, so no flag changes.
            if ( sender == TB_Epsg && RB_Epsg.Checked)
            {    // Note: The command button gets enabled, but NOT the groupbox
                BTN_ApplyEpsg.Enabled = true;
                // The last box edited decides which flag is set; the other flag is cleared.
                epsgNotCommitted = true;
                proj4NotCommitted = false;
            }
            if (sender == TB_Proj4 && RB_Proj4.Checked)
            {
                BTN_ApplyProj4.Enabled = true;
                epsgNotCommitted = false;
                proj4NotCommitted = true;
            }
        }

        //*** This provides a way to reject garbage input to MapParameters
        public bool CheckProjectionRoundTrip(string pstring)
        {
            // Format of pstring tells which style we are working with
            // This round trip should leave us with a mathmatically equivalent description in both styles

            string Wkt;
            string P2;
            SpatialReference Srs = new SpatialReference("");
            MapProjection T = new MapProjection();              // Just in case using this projection eventually

            // The format is chosen by a case-insensitive "+proj" search; any other text is treated
            // as WKT.
            if (pstring.ToLower().Contains("+proj"))
            {
                // Project based interpretation
                if (Srs.ImportFromProj4(pstring) != 0)  return false;    // bad input to Proj4
                // Goes Proj4 to WKT to Proj4 and then requires the final text to equal the input
                // exactly. Input with extra spaces or a different token order than OSR's export
                // therefore returns false.
                Srs.ExportToWkt(out Wkt);
                if (Srs.ImportFromWkt(ref Wkt) != 0) return false;
                Srs.ExportToProj4(out P2);
                // Round-trip success is defined as P2 exactly matching pstring
                if (P2 != pstring) return false;
            }
            else
            {
                // assume WKT based interpretation
                string P1 = pstring;
                // A copy is passed because ImportFromWkt takes its string by ref; pstring stays
                // intact for the final comparison.
                if (Srs.ImportFromWkt(ref P1) != 0) return false;
                Srs.ExportToProj4(out P2);
                if (Srs.ImportFromProj4(P2) != 0) return false;
                Srs.ExportToWkt(out Wkt);
                if (Wkt != pstring )  return false;
            }
 
            // Reached only when both imports succeeded and the exported text matched the input
            // character for character.
            return true;        // if we make it to here, we should be OK

        }// end of CheckProjectionRoundTrip
        //*******************************************************

        
        //************************
        public bool ValidateAllFields()     // used by the MainForm to see if we have something to work with
        {
            // Re-applies the current Pick or Fit settings. The sender is this, so the last block
            // of BTN_ApplyMapParameters_Click, which calls back here, does not run and no loop
            // forms. In EPSG and Proj4 modes that handler changes nothing.
            BTN_ApplyMapParameters_Click(this, null);
            // Fit mode can leave projList empty when no candidate builds successfully; this check
            // catches that case as well.
            if (projList.Count == 0 || (projList[0].SRS == null))
            {
                MessageBox.Show("Need projection and lon/lat system.");
                return false;
            }
            // Fit mode has no single named projection. The name becomes "Best Fit" and the
            // parameters are re-read from the boxes leniently, so only unparsable or out-of-range
            // values cause a failure.
            if (RB_Fit.Checked)
            {
                ProjEPSG = eValue;
                projList[0].SRS.CloneGeogCS().ExportToProj4(out Proj4String);
                 ProjName = "Best Fit";
                Proj4String = "";
                // A single space has length 1, so Fill_WKT_Box shows "n/a".
                Fill_WKT_Box(" ");

                string Msg = "";
                Msg = LoadMapvalsFromTextBoxes(false);
                if (Msg.Length > 1)
                {
                    MessageBox.Show(Msg);
                    return false;
                }
            }
            else
            {
                // Rebuilds projList[0] from the stored EPSG code, so the Proj4 export and parsed
                // parameters below describe that code.
                if (ProjEPSG > 0) projList[0].SetLLandXY("EPSG:" + ProjEPSG);
                Misc.ExportToProj4(projList[0].SRS, out Proj4String);
                LoadMapvalsFromProj4(projList[0].SRS);
                Fill_WKT_Box(projList[0].SRS);

                //*
                if ((ProjEPSG > 0) || RB_Proj4.Checked)
                {
                    ProjName = projList[0].SRS.GetAttrValue("PROJCS", 0);
                }
                else if (CB_ProjNames.SelectedIndex > 0) ProjName = CB_ProjNames.SelectedItem.ToString();

                // Used only to populate top row
                projList[0].XYname = ProjName;
            }

            int GeogIndex;
            // Only GeogEPSG is kept; the index output is discarded. See LookupGeogCS for how the
            // match is found.
            LookupGeogCS(projList[0].SRS, out GeogIndex, out GeogEPSG);

            // Note: Control values for rounding the lon/lat off are in minutes
            string[] Sa = CB_Round.SelectedItem.ToString().Trim().ToUpper().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // "No rounding" becomes "NO", which gives 0.
            if (Sa[0].Contains("NO")) roundLonLatMinutes = 0;
            else
            {
                roundLonLatMinutes = Convert.ToDouble(Sa[0]);
                if (Sa[1].Contains("DEG")) roundLonLatMinutes *= 60;
            }

            return true;

        }// end of ValidateAllFields()
        //******************************
        //** Returns valid EPSG for item in CB_GeogCS (sneaking in as WGS84 if not specified)
        int GeogCStoEPSG()
        {
            // Index 0 ("n/a") falls back to the promoted WGS84 entry, so some EPSG code is always
            // returned.
            int i = (CB_GeogCS.SelectedIndex > 0) ? CB_GeogCS.SelectedIndex : WGS84index;
            string s = CB_GeogCS.Items[i].ToString();
            // For "4326 : WGS 84", IndexOf(':') is 5, and 5 - 1 = 4 characters gives "4326"; the
            // -1 drops the space before the colon.
            int EPSG = Convert.ToInt32(s.Substring(0, s.IndexOf(':') - 1));
            return EPSG;
        }
        //****************************
        void CB_GeogCS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ProjList.Count > 0)
            {
                // Every projection in the list gets the same geographic system, so Fit candidates
                // share it. This also runs when code sets the index; index 0 then applies WGS84
                // through GeogCStoEPSG's fallback.
                for (int i = 0; i < projList.Count; i++) projList[i].SetLLSRS("EPSG:" + GeogCStoEPSG());
                // Lets the user push the new system through to a fit. EmptyTextAndDisableInput
                // switches the button off again right after its own index change.
                BTN_ApplyMapParameters.Enabled = true;
                // Only a projected SRS has a working box to conform to the graticule.
                if (projList[0].SRS.IsProjected() > 0) Misc.redrawWorkingBox();
            }
        }// end of CB_GeogCS_SelectedIndexChanged
        //***************************
        void RB_Changed(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button losing its check and the one gaining it.
            // Each call clears and disables every input, then only the branch for the newly
            // checked button re-enables its own inputs. The sender is a radio button, so no text
            // box is preserved.
            EmptyTextAndDisableInput(sender);

            if (sender == RB_Epsg && RB_Epsg.Checked)
            {   // Intent here is to allow immediate entry of numbers into the control
                TB_Epsg.Enabled = true;
                // A never-set EPSG (eValue) shows as an empty box, ready for typing.
                TB_Epsg.Text = (LastValidProjEPSG==eValue) ? "" :Convert.ToString(LastValidProjEPSG);
                TB_Epsg.Focus();
            }
            else if (sender == RB_Proj4 && RB_Proj4.Checked)
            {
                TB_Proj4.Enabled = true;
                // Refills with the last Proj4 text that applied successfully, not with the text
                // the user last typed.
                TB_Proj4.Text = LastValidProj4String;
                TB_Proj4.Focus();
            }
            else if (sender == RB_Pick && RB_Pick.Checked)
            {
                CB_ProjNames.Enabled = true;
                CB_GeogCS.Enabled = true;
                // This is WGS84 only because LoadLonLatSystems put the four promoted systems at 1
                // to 4. The change also fires CB_GeogCS_SelectedIndexChanged for the current
                // projList.
                CB_GeogCS.SelectedIndex = 4;        // WGS84
                // This fires CB_ProjNames_SelectedIndexChanged, which sets the parameter boxes for
                // this name; the next call applies the same rule again.
                CB_ProjNames.SelectedIndex = 1;     // first option in list
                
                EnableInputsForProjection(CB_ProjNames.Text, false);
                CB_ProjNames.Focus();
                
                BTN_ApplyMapParameters.Enabled = true;
            }
            else if (sender == RB_Fit && RB_Fit.Checked)
            {
                // Modal: execution waits here until the dialog closes, then reads its checkbox
                // states.
                ProjCanForm.ShowDialog();

                // First disable everything for this form
                foreach (CheckBox ck in ProjCanForm.CKB_Candidates)
                {
                    if (ck.Checked) EnableInputsForProjection(ck.Text, false);
                }
                // Now enable what we need (so that inputs don't overwrite eachother)
                foreach (CheckBox ck in ProjCanForm.CKB_Candidates)
                {
                    // Example: if candidate A needs lat_1 and a later candidate B does not, the
                    // first pass ends with lat_1 disabled. This pass passes PreserveEnabled true,
                    // which never disables, so the enabled boxes become the union of every checked
                    // candidate's needs.
                    if (ck.Checked) EnableInputsForProjection(ck.Text, true);
                }
 
                BTN_ApplyMapParameters.Enabled = true;
                // Also pushes WGS84 into each projList entry through
                // CB_GeogCS_SelectedIndexChanged when the index actually changes.
                CB_GeogCS.SelectedIndex = 4;        // WGS84
                CB_GeogCS.Enabled = true;
                CB_GeogCS.Focus();
            }

        }// end of RB_Changed
        //***************************
        void EmptyTextAndDisableInput(object PreserveControl)
        {
            // PreserveControl names one text box whose text is kept. The only shown caller passes
            // a radio button, so every box is cleared.
            TB_Proj4.Enabled = TB_Epsg.Enabled = TB_lat0.Enabled =
            TB_lat1.Enabled = TB_lat2.Enabled = TB_lon0.Enabled = TB_utmZone.Enabled = TB_wkt.Enabled = true;

            if (PreserveControl != TB_Proj4) TB_Proj4.Text = "";
            if (PreserveControl != TB_Epsg) TB_Epsg.Text = "";
            if (PreserveControl != TB_lat0) TB_lat0.Text = "";
            if (PreserveControl != TB_lat1) TB_lat1.Text = "";
            if (PreserveControl != TB_lat2) TB_lat2.Text = "";
            if (PreserveControl != TB_lon0) TB_lon0.Text = "";
            if (PreserveControl != TB_utmZone) TB_utmZone.Text = "";

            TB_Proj4.Enabled = TB_Epsg.Enabled = TB_lat0.Enabled =
            TB_lat1.Enabled = TB_lat2.Enabled = TB_lon0.Enabled = TB_utmZone.Enabled = TB_wkt.Enabled = false;

            // Each index change fires its handler. The geographic one applies the WGS84 fallback
            // and enables BTN_ApplyMapParameters, so the button-disable line must come after this
            // one.
            CB_ProjNames.SelectedIndex = CB_GeogCS.SelectedIndex = 0;
            CB_ProjNames.Enabled = CB_GeogCS.Enabled = false;
            BTN_ApplyEpsg.Enabled = BTN_ApplyProj4.Enabled = BTN_ApplyMapParameters.Enabled = false;

            // Enabled but read-only: the WKT text can still be scrolled and selected but not
            // edited.
            TB_wkt.Enabled = true;
            TB_wkt.ReadOnly = true;

        }// end of EmptyTextAndDisableInput(())
        //************************
        void EnableInputsForProjection(string Pname, bool PreserveEnabled)
        {
            // A throwaway MapProjection is used only to ask which parameters Pname uses.
            MapProjection Proj = new MapProjection();
            bool NeedLon0, NeedLat0, NeedLat1, NeedLat2, Needzone, NeedAlpha;
            Proj.ParmsNeeded(Pname, out NeedLon0, out NeedLat0, out NeedLat1, out NeedLat2,
                out Needzone, out NeedAlpha);

            // A needed box is enabled and refilled from its last valid value, or blanked if that
            // is eValue. An unneeded box is cleared and disabled unless PreserveEnabled is true,
            // in which case it is left as it was.
            if (NeedLon0)
            {
                TB_lon0.Enabled = true;
                TB_lon0.Text = (LastValidLon_0 == eValue) ? "" : LastValidLon_0.ToString();
            }
            else if (!PreserveEnabled)
            {
                TB_lon0.Enabled = false;
                TB_lon0.Text = "";
            }
            if (NeedLat0)
            {
                TB_lat0.Enabled = true;
                TB_lat0.Text = (LastValidLat_0 == eValue) ? "" : LastValidLat_0.ToString();
            }
            else if (!PreserveEnabled)
            {
                TB_lat0.Enabled = false;
                TB_lat0.Text = "";
            }
            if (NeedLat1)
            {
                TB_lat1.Enabled = true;
                TB_lat1.Text = (LastValidLat_1 == eValue) ? "" : LastValidLat_1.ToString();
            }
            else if (!PreserveEnabled)
            {
                TB_lat1.Enabled = false;
                TB_lat1.Text = "";
            }
            if (NeedLat2)
            {
                TB_lat2.Enabled = true;
                TB_lat2.Text = (LastValidLat_2 == eValue) ? "" : LastValidLat_2.ToString();
            }
            else if (!PreserveEnabled)
            {
                TB_lat2.Enabled = false;
                TB_lat2.Text = "";
            }
            if (Needzone)
            {
                TB_utmZone.Enabled = true;
                TB_utmZone.Text = (LastValidUTMzone == eValue) ? "" : LastValidUTMzone.ToString();
            }
            else if (!PreserveEnabled)
            {
                TB_utmZone.Enabled = false;
                TB_utmZone.Text = "";
            }
 
        }// end of EnableInputsForProjection()
        //**************************
        void CB_ProjNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs when code sets SelectedIndex, for example from EmptyTextAndDisableInput or
            // RB_Changed. The block below then applies the same enable-and-fill rules to the
            // selected item.
            EnableInputsForProjection(CB_ProjNames.Text, false);

            string Pstring = CB_ProjNames.SelectedItem.ToString();
            
            MapProjection T = new MapProjection();
            bool NeedLon0, NeedLat0, NeedLat1, NeedLat2, Needzone, NeedAlpha;
            T.ParmsNeeded(CB_ProjNames.SelectedItem.ToString(),out NeedLon0, out NeedLat0, out NeedLat1, out NeedLat2,
                out Needzone, out NeedAlpha);

            if (NeedLon0)
            {
                TB_lon0.Enabled = true;
                TB_lon0.Text = (LastValidLon_0 == eValue) ? "" : LastValidLon_0.ToString();
            }
            else
            {
                TB_lon0.Enabled = false;
                TB_lon0.Text = "";
            }
            if (NeedLat0)
            {
                TB_lat0.Enabled = true;
                TB_lat0.Text = (LastValidLat_0 == eValue) ? "" : LastValidLat_0.ToString();
            }
            else
            {
                TB_lat0.Enabled = false;
                TB_lat0.Text = "";
            }
            if (NeedLat1)
            {
                TB_lat1.Enabled = true;
                TB_lat1.Text = (LastValidLat_1 == eValue) ? "" : LastValidLat_1.ToString();

            }
            else
            {
                TB_lat1.Enabled = false;
                TB_lat1.Text = "";
            }
            if (NeedLat2)
            {
                TB_lat2.Enabled = true;
                TB_lat2.Text = (LastValidLat_2 == eValue) ? "" : LastValidLat_2.ToString();
            }
            else
            {
                TB_lat2.Enabled = false;
                TB_lat2.Text = "";
            }
            if (Needzone)
            {
                TB_utmZone.Enabled = true;
                TB_utmZone.Text = (LastValidUTMzone == eValue) ? "" : LastValidUTMzone.ToString();
            }
            else
            {
                TB_utmZone.Enabled = false;
                TB_utmZone.Text = "";
            }

            //***************************
            // Special cases: Fill in the fields we know already for alternatives to AEA and LCC
            //
            if (Pstring.ToUpper().Contains("ALBERS USGS ALASKA"))
            {
                // These named variants get fixed parameter values. The boxes are locked and the
                // values applied at once with NAD83, so the user cannot alter them.
                TB_lon0.Text = "-154";
                TB_lat0.Text = "50";
                TB_lat1.Text = "55";
                TB_lat2.Text = "65";
                TB_lon0.Enabled = TB_lat0.Enabled = TB_lat1.Enabled = TB_lat2.Enabled = false;
                // The index change fires CB_GeogCS_SelectedIndexChanged, which puts NAD83 on the
                // current projList entries before the apply below.
                CB_GeogCS.SelectedIndex = NAD83index;        // NAD83
                CB_GeogCS.Enabled = false;
                // Runs the Pick branch when RB_Pick is checked. The sender is this, so
                // ValidateAllFields and MainForm's fit are skipped.
                BTN_ApplyMapParameters_Click(this, null);
                // Already applied, so the button stays off until the user edits something.
                BTN_ApplyMapParameters.Enabled = false;
            }
            else if (Pstring.ToUpper().Contains("ALBERS USGS HAWAII"))
            {
                TB_lon0.Text = "-157";
                TB_lat0.Text = "13";
                TB_lat1.Text = "8";
                TB_lat2.Text = "18";
                TB_lon0.Enabled = TB_lat0.Enabled = TB_lat1.Enabled = TB_lat2.Enabled = false;
                CB_GeogCS.SelectedIndex = NAD83index;        // NAD83
                CB_GeogCS.Enabled = false;
                BTN_ApplyMapParameters_Click(this, null);
                BTN_ApplyMapParameters.Enabled = false;
            }
            else if (Pstring.ToUpper().Contains("ALBERS USGS LOWER 48"))
            {
                TB_lon0.Text = "-96";
                TB_lat0.Text = "37.5";
                TB_lat1.Text = "29.5";
                TB_lat2.Text = "45.5";
                TB_lon0.Enabled = TB_lat0.Enabled = TB_lat1.Enabled = TB_lat2.Enabled = false;
                CB_GeogCS.SelectedIndex = NAD83index;        // NAD83
                CB_GeogCS.Enabled = false;
                BTN_ApplyMapParameters_Click(this, null);
                BTN_ApplyMapParameters.Enabled = false;
            }
            //****
            if (TB_lon0.Enabled)  TB_lon0.Focus();
            else if (TB_lat0.Enabled)  TB_lat0.Focus();
            else if (TB_lat1.Enabled)  TB_lat1.Focus();
            else if (TB_lat2.Enabled)  TB_lat2.Focus();
            else if (TB_utmZone.Enabled)  TB_utmZone.Focus();
        }// end of CB_ProjNames_SelectedIndexChanged()
        //*****************************
        void EnableProjectionInputs()
        {
            // Enables only the input belonging to the checked method. In EPSG and Proj4 modes
            // every apply button starts off until TB_EpsgOrProj4Change sees new text; if no radio
            // button is checked, nothing changes.
            if (RB_Epsg.Checked || RB_Proj4.Checked)
            {
                BTN_ApplyEpsg.Enabled = false;
                BTN_ApplyProj4.Enabled = false;
                BTN_ApplyMapParameters.Enabled = false;
                CB_ProjNames.Enabled = false;
                CB_GeogCS.Enabled = false;
                if (RB_Epsg.Checked)
                {
                    TB_Epsg.Enabled = true;
                    TB_Proj4.Enabled = false;
                }
                else
                {
                    TB_Epsg.Enabled = false;
                    TB_Proj4.Enabled = true;
                }

            }
            else if (RB_Pick.Checked || RB_Fit.Checked)
            {
                BTN_ApplyEpsg.Enabled = false;
                BTN_ApplyProj4.Enabled = false;
                // Pick and Fit apply through the map-parameter button and need the geographic
                // combo; only Pick uses the projection-name list.
                BTN_ApplyMapParameters.Enabled = true;
                if (RB_Pick.Checked) CB_ProjNames.Enabled = true;
                else CB_ProjNames.Enabled = false;
                CB_GeogCS.Enabled = true;
                TB_Proj4.Enabled = false;
                TB_Epsg.Enabled = false;

            }
        }// end of EnableProjectionInputs()

        //*******************
        void EnableMapParameterBoxes(bool OkToEdit)
        {
            // Three cases. Fit disables the parameter boxes and keeps only the geographic combo
            // on. Pick with OkToEdit and a real projection enables the needed boxes and refills
            // them only when a last valid value exists, otherwise keeping their text. Anything
            // else disables all five boxes.
            string s = CB_ProjNames.SelectedItem.ToString();
            if (RB_Fit.Checked)
            {
                TB_lon0.Enabled = false;
                TB_lat0.Enabled = false;
                TB_lat1.Enabled = false;
                TB_lat2.Enabled = false;
                TB_utmZone.Enabled = false;
                CB_GeogCS.Enabled = true;
            }
            else if (RB_Pick.Checked & OkToEdit && CB_ProjNames.SelectedIndex > 0)
            {
                bool NeedLon0, NeedLat0, NeedLat1, NeedLat2, Needzone, NeedAlpha;
                projList[0].ParmsNeeded(CB_ProjNames.SelectedItem.ToString(),out NeedLon0, out NeedLat0, out NeedLat1, out NeedLat2,
                    out Needzone, out NeedAlpha);
                if (NeedLon0)
                {
                    TB_lon0.Enabled = true;
                    if (LastValidLon_0 != eValue) TB_lon0.Text = LastValidLon_0.ToString();
                }
                else TB_lon0.Enabled = false;
                if (NeedLat0)
                {
                    TB_lat0.Enabled = true;
                    if (LastValidLat_0 != eValue) TB_lat0.Text = LastValidLat_0.ToString();
                }
                else TB_lat0.Enabled = false;
                if (NeedLat1)
                {
                    TB_lat1.Enabled = true;
                    if (LastValidLat_1 != eValue) TB_lat1.Text = LastValidLat_1.ToString();
                }
                else TB_lat1.Enabled = false;
                if (NeedLat2)
                {
                    TB_lat2.Enabled = true;
                    if (LastValidLat_2 != eValue) TB_lat2.Text = LastValidLat_2.ToString();
                }
                else TB_lat2.Enabled = false;
                if (Needzone)
                {
                    TB_utmZone.Enabled = true;
                    if (LastValidUTMzone != eValue)
                        TB_utmZone.Text = LastValidUTMzone.ToString();
                }
                else TB_utmZone.Enabled = false;
                CB_GeogCS.Enabled = true;
                BTN_ApplyMapParameters.Enabled = true;
            }
            else
            {
                TB_lon0.Enabled = false;
                TB_lat0.Enabled = false;
                TB_lat1.Enabled = false;
                TB_lat2.Enabled = false;
                TB_utmZone.Enabled = false;
            }
        }// end of EnableMapParameterBoxes(())
        //*********************
        void SetLastValidMapParameters(MapProjection Proj)
        {
            // This handles situations where values were set too early, before an SRS had been defined.
            // Intent is to harvest values from the Proj. But text boxes still hold previous values.
            //
            double lon0, lat0, lat1, lat2, utmzone, fe, fn, temp;

            // The Proj4-parsed values serve as fallbacks. This call also overwrites Proj4String as
            // a side effect.
            ReadMapvalsFromProj4(Proj.SRS, out lon0, out lat0, out lat1, out lat2, out utmzone, out fe, out fn);
            
            // Tries the WKT parameter first, then longitude_of_center, then the Proj4 lon_0. If
            // none exists, LastValidLon_0 is left unchanged, so an earlier value survives.
            // Example: central_meridian -96 gives LastValidLon_0 = -96.
            if  ((temp= Proj.SRS.GetProjParm("central_meridian",-999))!= eValue) LastValidLon_0 = temp;
            else if ((temp = Proj.SRS.GetProjParm("longitude_of_center", -999)) != eValue) LastValidLon_0 = temp;
            else if (lon0 != eValue) LastValidLon_0 = lon0;

            if ((temp = Proj.SRS.GetProjParm("latitude_of_origin", -999)) != eValue) LastValidLat_0 = temp;
            else  if (lat0 != eValue) LastValidLat_0 = lat0;

            if ((temp = Proj.SRS.GetProjParm("standard_parallel_1", -999)) != eValue) LastValidLat_1 = temp;
            else  if (lat1 != eValue) LastValidLat_1 = lat1;

            if ((temp = Proj.SRS.GetProjParm("standard_parallel_2", -999)) != eValue) LastValidLat_2 = temp;
            else  if (lat2 != eValue) LastValidLat_2 = lat2;

            // The WKT zone is truncated to int. The Proj4 fallback may already be negative because
            // of a "+south" token.
            if ((temp = Proj.SRS.GetProjParm("zone", -999)) != eValue) LastValidUTMzone = (int)temp;
            else  if (utmzone != eValue) LastValidUTMzone = (int)utmzone;

        }// end of SetLastValidMapParameters()
        //*************************
        void BTN_ApplyMapParameters_Click(object sender, EventArgs e)
        {
            // This form will only work if there is a valid LLSRS in hand. All entries do not necessarily require LLSRS here.
            string Msg;
            // Reused for each candidate in Fit mode and as the single result in Pick mode.
            MapProjection T;

            if (RB_Fit.Checked)
            {
                // Confirm that incoming parameters hold for all eligible algorithms
                Msg = LoadMapvalsFromTextBoxes(false);
                if (Msg.Length > 1)
                {
                    MessageBox.Show(Msg,"Parameter error(s)");
                    return;
                }

                // Cleared before building so the list holds only candidates made from these
                // parameters. If none succeed it stays empty, and ValidateAllFields reports that.
                projList.Clear();

                foreach (CheckBox ck in ProjCanForm.CKB_Candidates)
                {
                    if (ck.Checked)
                    {
                        T = new MapProjection();
                        // Every candidate gets the combo's geographic system (WGS84 when "n/a" is
                        // selected), scale 1.0 and zero false easting and northing. Candidates
                        // whose setup fails are skipped without a message.
                        if (T.SetLLSRS("EPSG:" + GeogCStoEPSG()))
                        {
                            if (T.SetXYSRS(ck.Text, Lon_0, Lat_0, Lat_1, Lat_2, UTMzone,
                                1.0, 0, 0))
                            {
                                projList.Add(T);
                                // Runs per candidate, so the last successful candidate's
                                // parameters are the ones remembered.
                                SetLastValidMapParameters(T);
                            }
                        }
                    }
                }
                BTN_ApplyMapParameters.Enabled = false;
            }
            else if (RB_Pick.Checked)
            {
                // If the projection specified needed an input control, confirm entry of valid parameter
                Msg = LoadMapvalsFromTextBoxes(true);

                // The text-box parse above has already set Lon_0 through UTMzone, with failures as
                // eValue. These are checked next, but only against the parameters this projection
                // needs.
                if (CB_ProjNames.SelectedIndex < 1)
                {
                    MessageBox.Show("Need to pick a projection");
                    return;
                }

                // Pick mode has no EPSG code. Writing "n/a" into both boxes sets no commit flag,
                // because neither of their radio buttons is checked.
                ProjEPSG = eValue;
                TB_Epsg.Text = "n/a";
                TB_Proj4.Text = "n/a";

                string Pstring = CB_ProjNames.SelectedItem.ToString();

                // See if the specified projection expects any inputs as parameters to the function call
                T = new MapProjection();
                bool NeedLon0, NeedLat0, NeedLat1, NeedLat2, Needzone, NeedAlpha;
                T.ParmsNeeded(Pstring, out NeedLon0, out NeedLat0, out NeedLat1, out NeedLat2, out Needzone, out NeedAlpha);
                string ErrMsg = "";

                // Only the needed parameters are required, so blank boxes for unused ones pass. A
                // needed value that parsed is stored as last valid even if another needed value
                // fails.
                if (NeedLon0)
                {
                    if (Lon_0 == eValue) ErrMsg += "Error parsing lon_0\n";
                    else LastValidLon_0 = Lon_0;
                }
                if (NeedLat0)
                {
                    if (Lat_0 == eValue) ErrMsg += "Error parsing lat_0\n";
                    else LastValidLat_0 = Lat_0;
                }
                if (NeedLat1)
                {
                    if (Lat_1 == eValue) ErrMsg += "Error parsing lat_1\n";
                    else LastValidLat_1 = Lat_1;
                }
                if (NeedLat2)
                {
                    if (Lat_2 == eValue) ErrMsg += "Error parsing lat_2\n";
                    else LastValidLat_2 = Lat_2;
                }
                if (Needzone)
                {
                    if (UTMzone == eValue) ErrMsg += "Error parsing UTM zone." +
                        "\nEnter as positive integer for NH, negative for SH";
                    else LastValidUTMzone = UTMzone;
                }
                // Any accumulated message counts as an error, and the apply stops before projList
                // is touched.
                if (ErrMsg.Length > 1)
                {
                    MessageBox.Show(ErrMsg, "Parameter error(s)");
                    return;
                }

                //*** Still need a valid datum in order to proceed ***
                Msg = T.CheckParmValues(Pstring, Lon_0, Lat_0, Lat_1, Lat_2, UTMzone, 1.0);

                if (Msg.Length > 1)
                {
                    MessageBox.Show(Msg, "Problem w/ Projection Parameters");
                    return;
                }

                //************* Fill in MapInfo() with new components
                if (T.SetLLSRS("EPSG:" + GeogCStoEPSG()) && T.SetXYSRS(Pstring, Lon_0, Lat_0, Lat_1, Lat_2, UTMzone, 1.0, 0, 0))
                {
                    // projList is replaced only when both SRS steps succeed; otherwise the
                    // previous projection stays and no message appears.
                    projList.Clear();
                    projList.Add(T);
                    SetLastValidMapParameters(T);

                    string P4;
                    Misc.ExportToProj4(T.SRS, out P4);
                    // The Proj4 box mirrors the result for display only; no commit flag is set
                    // because RB_Proj4 is not checked.
                    TB_Proj4.Text = P4;
                    Fill_WKT_Box(T.SRS);
                    // Refills the boxes from the new SRS, which disables them in Pick mode; the
                    // lines below re-enable the needed ones.
                    UpdateMapParameterBoxes();      // fill box with Values
                }
                //*** Re-enable detailed controls
                if (NeedLon0) TB_lon0.Enabled = true;
                if (NeedLat0) TB_lat0.Enabled = true;
                if (NeedLat1) TB_lat1.Enabled = true;
                if (NeedLat2) TB_lat2.Enabled = true;
                if (Needzone) TB_utmZone.Enabled = true;

                BTN_ApplyMapParameters.Enabled = false;
            }// end of CB_ProjNames != n/a
            //******************

            // This will call BTN_Fit_Click
            if (sender == BTN_ApplyMapParameters)
            {
                // Only a real button click gets here. ValidateAllFields re-runs this handler with
                // sender this, which cannot loop, and the fit and redraw run only for a projected
                // SRS.
                if (ValidateAllFields() && (projList[0].SRS.IsProjected() > 0))
                {
                    mainForm.BTN_Fit_Click( this, new EventArgs());   // assert new coefficients, RMSE, etc.
                    Misc.redrawWorkingBox();        // redraw working box conforming to graticule, if one is requested
                }
            }

        }// end of BTN_ApplyMapParameters_Click()
        //*************************
        void ProjectionLayout_Leave(object sender, EventArgs e)
        {
            // On leaving the form, reminds the user when EPSG or Proj4 text was edited but not
            // applied.
            if (epsgNotCommitted)
            {
                if (MessageBox.Show("Did you forget to apply the EPSG value?") == DialogResult.Yes)
                {
                    return;
                }
             }
            if (proj4NotCommitted)
            {
                if (MessageBox.Show("Did you forget to apply the Proj4 setting?") == DialogResult.Yes)
                {
                    return;
                }
            }
        }// end of ProjectionLayout_Leave()
        //************************
        void TB_MapParameters_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release in a parameter box, including arrow keys, enables the apply button.
            BTN_ApplyMapParameters.Enabled = true;
        }
        //**********************************
        void ReadMapvalsFromProj4(SpatialReference Srs, out double lon0, out double lat0, out double lat1, out double lat2,
            out double utmzone, out double fe, out double fn)
        {
            // All outputs start at eValue, so tokens missing from the string leave eValue. If the
            // export fails, the method returns with every output at eValue and Proj4String
            // unchanged.
            fn = fe =  utmzone = lat2 = lat1 = lat0 = lon0 = eValue;
            string s;
            if (Misc.ExportToProj4(Srs, out s) != 0) return;
            // Proj4 text is a space-separated list of "+key=value" or "+flag" tokens.
            string[] Aproj = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string ss in Aproj)
            {
                // Each token is tested in else-if order, and lat_ts lands in lat0; if both lat_0
                // and lat_ts appear, the later token wins. The "south" rule needs the zone token
                // first: for "+proj=utm +zone=33 +south", the zone becomes 33 and then -33.
                if (ss.Contains("lat_0")) lat0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_ts")) lat0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_1")) lat1 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_2")) lat2 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lon_0")) lon0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("zone")) utmzone = Convert.ToInt32(ss.Substring(ss.IndexOf('=') + 1));
                else if (ss.Contains("south") && (utmzone > 0)) utmzone *= -1;
                else if (ss.Contains("+x_0=")) fe = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("+y_0=")) fn = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
            }
            // Side effect: the shared Proj4String is replaced by this export.
            Proj4String = s;
        }// end of ReadMapvalsFromProj4()
        //***************************
        void LoadMapvalsFromProj4(SpatialReference Srs)
        {
            // Be very careful not to erase valid parameters here
            string s;
            Misc.ExportToProj4(Srs,out s);
            string[] Aproj = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Reset first so any parameter absent from the string reads as eValue, which
            // UpdateMapParameterBoxes shows as a blank box.
            Lon_0 = Lat_0 = Lat_1 = Lat_2 = UTMzone = eValue;
            foreach (string ss in Aproj)
            {
                // Same parsing as ReadMapvalsFromProj4 (Proj4 numbers have a dot whatever the
                // culture), but the results go to the fields. Fe and Fn are not reset, so they keep
                // earlier values when their tokens are absent.
                if (ss.Contains("lat_0")) Lat_0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_ts")) Lat_0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_1")) Lat_1 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lat_2")) Lat_2 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("lon_0")) Lon_0 = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("zone")) UTMzone = Convert.ToInt32(ss.Substring(ss.IndexOf('=') + 1));
                else if (ss.Contains("south") && (UTMzone > 0)) UTMzone *= -1;
                else if (ss.Contains("+x_0=")) Fe = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
                else if (ss.Contains("+y_0=")) Fn = Convert.ToDouble(ss.Substring(ss.IndexOf('=') + 1), CultureInfo.InvariantCulture);
            }
            // The shared Proj4String now describes this SRS.
            Proj4String = s;
        }// end LoadMapvalsFromProj4()
        //**************************
        string LoadMapvalsFromTextBoxes(bool MustHave)
        {
            // If MustHave is false, return values without bothering the user. Otherwise, take appropriate action
            // according to whether value is CRITICAL.

            string Msg = "";
            // Reset so a box that is blank or fails to parse leaves eValue, never a value from an
            // earlier call.
            Lon_0 = Lat_0 = Lat_1 = Lat_2 = UTMzone = eValue;
            TextBox tbox;
            double Value;
            string Vstr;

            // Passes 0 to 3 read lon_0, lat_0, lat_1 and lat_2 as angles; pass 4 reads the UTM
            // zone as a number.
            for (int ik = 0; ik < 5; ik++)
            {
                if (ik == 0) { tbox = TB_lon0; Vstr = "lon_0\n"; }
                else if (ik == 1) { tbox = TB_lat0; Vstr = "lat_0\n"; }
                else if (ik == 2) { tbox = TB_lat1; Vstr = "lat_1\n"; }
                else if (ik == 3) { tbox = TB_lat2; Vstr = "lat_2\n"; }
                else { tbox = TB_utmZone; Vstr = "UTM zone. Enter positive integer for NH, negative for SH.\n"; }

                // A blank box is reported only when MustHave is true, but a non-blank box that
                // fails to parse is always reported.
                if (tbox.Text.Length < 1 )                  // missing value
                {
                    Value = eValue;
                    if (MustHave) Msg += "Missing value for " + Vstr;
                }
                else if (ik < 4)            // lon/lat numbers
                {
                    // Any result below -360 is treated as unparsable and replaced by eValue.
                    Value = DMSDD.ToDD(tbox.Text);
                    if (Value < -360)
                    {
                        Value = eValue;
                        Msg += "Error parsing " + Vstr;
                    }
                }
                else                        // UTM zone value
                {
                    // TryParse follows the current culture. The later int cast truncates, so
                    // "12.9" becomes zone 12.
                    if (!Double.TryParse(tbox.Text, out Value))
                    {
                        Value = eValue;
                        Msg += "Error parsing " + Vstr;
                    }
                }
                // Each pass stores into the one field its index stands for.
                if (ik == 0) Lon_0 = Value;
                if (ik == 1) Lat_0 = Value;
                if (ik == 2) Lat_1 = Value;
                if (ik == 3) Lat_2 = Value;
                if (ik == 4) UTMzone = (int)Value;
            }// end of ik loop
            //*** Check for out of bounds values
            if ((Lon_0 != eValue) && ((Lon_0 < -180) || (Lon_0 > 180))) Msg += "lon_0 not in range [-180, 180]\n";
            // eValue is skipped, so blank boxes raise no range message. For example, lon_0 200
            // adds "lon_0 not in range".
            if ((Lat_0 != eValue) && ((Lat_0 < -90) || (Lat_0 > 90))) Msg += "lat_0 not in range [-90, 90]\n";
            if ((Lat_1 != eValue) && ((Lat_1 < -90) || (Lat_1 > 90))) Msg += "lat_1 not in range [-90, 90]\n";
            if ((Lat_2 != eValue) && ((Lat_2 < -90) || (Lat_2 > 90))) Msg += "lat_2 not in range [-90, 90]\n";
            // Zero and values above 60 are rejected, -33 is accepted as a southern zone, and -61
            // is rejected. A blank zone (eValue) passes because the lower-bound test excludes it.
            if (((UTMzone != eValue) && (UTMzone < -60)) || (UTMzone == 0) || (UTMzone > 60))
                 Msg += "UTM zone not in range [1, 60]\n";

            // An empty string means no problem; callers treat any message longer than one
            // character as an error.
            return Msg;
        }// end of LoadMapvalsFromTextBoxes()
        //************************
        void PlaceControls()
        {

            // Spacing comes from the designer layout. With the designer sizes, gap = 43 - (22 +
            // 17) = 4, so bGap = 16.
            int gap = TB_Epsg.Top - RB_Epsg.Bottom;            // used to space input structures evenly
            int bGap = 4 * gap;                                 // used to separate button from text box

            // Aligns the tops of the Projection and Map Parameters group boxes.
            GB_Map.Top = GB_Projection.Top;     // Ensures same heights

            //***
            TB_BestFitText.Text = "Requires geographic coordinate system. ";
            // Replaces the designer's longer text for this description box.
            TB_BestFitText.Text += "Other required map parameters vary with";
            TB_BestFitText.Text += " candidate projections.";

            // lon_0 and lat_0 share one row and lat_1 and lat_2 the next, with each box placed gap
            // pixels below its label.
            LBL_lon0.Top = RB_Epsg.Top;
            TB_lon0.Top = LBL_lon0.Bottom + gap;

            LBL_lat0.Top = LBL_lon0.Top;
            TB_lat0.Top = LBL_lat0.Bottom + gap;

            LBL_lat1.Top = TB_lat0.Bottom + bGap;
            TB_lat1.Top = LBL_lat1.Bottom + gap;

            LBL_lat2.Top = LBL_lat1.Top;
            TB_lat2.Top = LBL_lat2.Bottom + gap;

            LBL_utmZone.Top = TB_lat2.Bottom + bGap;
            TB_utmZone.Top = LBL_utmZone.Bottom + gap;

            LBL_GeogCS.Top = TB_utmZone.Bottom + bGap;
            CB_GeogCS.Top = LBL_GeogCS.Bottom + gap;

            // The group's height follows its last control, so adding a control means extending
            // this chain.
            BTN_ApplyMapParameters.Top = (int)(CB_GeogCS.Bottom + 1.0 * bGap);
            GB_Map.Height = (int)(BTN_ApplyMapParameters.Bottom + 0.5 * bGap);

            // Now EPSG, Proj4, Pick stuff
            TB_Epsg.Top = BTN_ApplyEpsg.Top = RB_Epsg.Bottom + gap;

            // Each method's block starts bGap below the previous block's input box.
            RB_Proj4.Top = TB_Epsg.Bottom + bGap;
            TB_Proj4.Top = BTN_ApplyProj4.Top = RB_Proj4.Bottom + gap;
            BTN_ApplyProj4.Top = TB_Proj4.Top;

            RB_Pick.Top = TB_Proj4.Bottom + bGap;
            CB_ProjNames.Top = RB_Pick.Bottom + gap;

            RB_Fit.Top = CB_ProjNames.Bottom + bGap;
            TB_BestFitText.Top = RB_Fit.Bottom + gap;

            // Sized to end half a bGap below the best-fit description.
            GB_Projection.Height = (int)(TB_BestFitText.Bottom + 0.5 * bGap);

            //***
            GB_ControlMark.Top = (int)(GB_Projection.Bottom + 1.5 * bGap);
            RB_NoGrid.Top = (int)(RB_Grid.Bottom + 0.75 * bGap);
            LBL_Round.Top = RB_NoGrid.Bottom + bGap;
            CB_Round.Top = LBL_Round.Bottom + gap;

            GB_ControlMark.Height = CB_Round.Bottom + bGap;

            gb_wkt.Left = GB_Map.Left;
            // The WKT group sits under Map Parameters, and its bottom lines up with the
            // control-mark group.
            gb_wkt.Top = GB_Map.Bottom + bGap;
            gb_wkt.Height = GB_ControlMark.Bottom - gb_wkt.Top;
            // Grows one pixel at a time until the right edge is within gap of the panel. With the
            // designer sizes, Left 311 and panel width 640 take the width from 317 to 325.
            while (gb_wkt.Right < (PNL_LayoutContainer.Width - gap))
            {
                gb_wkt.Width++;
            }
            // Widens the WKT box until it is within bGap of the group's width. With the sizes
            // above, Left 12 and limit 325 - 16 = 309 take the width from 100 to 297.
            while (TB_wkt.Right < (gb_wkt.Width - bGap))
            {
                TB_wkt.Width++;
            }
            // The WKT box fills the group's remaining height, less one gap.
            TB_wkt.Height = gb_wkt.Height - TB_wkt.Top - gap;
       }
        //******************************
        void TB_Leave(object sender, EventArgs e)
        {
            // Wired only to text boxes. Trimming changes the text only when there is surrounding
            // space, and for TB_Epsg that fires TextChanged, which can set epsgNotCommitted.
            TextBox A = (TextBox)sender;
            A.Text = A.Text.Trim();
        }// end of TB_Leave
        //******************************
        public void BTN_ApplyProj4_Click(object sender, EventArgs e)
        {
            ApplyProj4String();
        }// end of BTN_ApplyProj4_Click
        //******************
        void CB_GeogCS_SelectionChangeCommitted(object sender, EventArgs e)
        {
        }
        //**************
        void CB_ProjNames_SelectionChangeCommitted(object sender, EventArgs e)
        {
        }
        //**************
        public void ApplyProj4String()
        {
            // Based on input string alone
            string P4 = TB_Proj4.Text.Trim();
            // The text was read before this line on purpose. If RB_Proj4 was not yet checked,
            // RB_Changed clears TB_Proj4 and refills it with LastValidProj4String, and reading
            // after that would lose the user's input.
            RB_Proj4.Checked = true;

            // Cleared before testing; exactly one projection, new or fallback, is added below.
            projList.Clear();
            ProjEPSG = eValue;
            TB_Epsg.Text = "n/a";

            //*** Apply changes, may apparently leave map alone if problem is encountered.
            MapProjection Test = new MapProjection();
            if (!Test.SetLLandXY(P4))
            {
                // The fallback string is the last one applied, or else the one exported from the
                // constructor's default projection.
                MessageBox.Show("Sorry, can't interpret input as Proj4 definition. Using last valid PROJ4 string.");
                TB_Proj4.Text = LastValidProj4String;
                Test.SetLLandXY(LastValidProj4String);
            }

            projList.Add(Test);
            // Saved from the SRS export, so it holds OSR's own wording of the definition rather
            // than the typed text.
            Misc.ExportToProj4(Test.SRS, out LastValidProj4String);
            Fill_WKT_Box(Test.SRS);
            SetLastValidMapParameters(Test);

            // Now conform map to graticule
            if (projList[0].SRS.IsProjected() > 0) Misc.redrawWorkingBox();
            // The Proj4 text is now applied, so ProjectionLayout_Leave no longer reminds about it.
            proj4NotCommitted = false;

            gb_wkt.Enabled = true;
            TB_wkt.Enabled = true;
            gb_wkt.Focus();

            // Pumps pending messages so the WKT box and any redraw show before control returns.
            Application.DoEvents();

        }// end of ApplyProj4String()
        //************************
        void BTN_ApplyEpsg_Click(object sender, EventArgs e)
        {
            ApplyEpsgValue();
            // Only a real button click validates and runs MainForm's fit; the constructor passes
            // this to apply without fitting.
            if (sender == BTN_ApplyEpsg && ValidateAllFields()) mainForm.BTN_Fit_Click(this, new EventArgs());
        }
        //******************
        public void ApplyEpsgValue()
        {
            // Read before checking the radio button, because RB_Changed rewrites TB_Epsg when
            // RB_Epsg changes state.
            string epsgstr = TB_Epsg.Text.Trim();
            RB_Epsg.Checked = true;
            MapProjection Test = new MapProjection();
            projList.Clear();

            // Apply changes, and reinstate last projection if EPSG is unrecognized
            if (!Test.SetLLandXY("EPSG:" + epsgstr))
            {
                // Falls back to LastValidProjEPSG and puts it back into the box, so the parse
                // below reads a code that has already worked.
                MessageBox.Show("Can't recognize " + epsgstr + ". Using last valid EPSG value.");
                Test.SetLLandXY("EPSG:" + LastValidProjEPSG);
                TB_Epsg.Text = Convert.ToString(LastValidProjEPSG);
            }

            projList.Add(Test);
            Fill_WKT_Box(Test.SRS);
            // Both the current and the last-valid EPSG come from the box text, so a successful
            // code becomes the new fallback.
            ProjEPSG = LastValidProjEPSG = Convert.ToInt32(TB_Epsg.Text);
            SetLastValidMapParameters(Test);

            // Now conform map to graticule
            if (projList[0].SRS.IsProjected() > 0) Misc.redrawWorkingBox();
            // The EPSG text is now applied, so no reminder is shown on leaving the form.
            epsgNotCommitted = false;

            gb_wkt.Focus();

        }// end of ApplyEpsgValue()
        //************************
        int LookupProjection(SpatialReference RefSRS)
        {
            // Finds the first name in CB_ProjNames whose built SRS has the same PROJECTION value
            // as RefSRS, and returns its index or 0 ("n/a") when none matches. It needs a known
            // GeogEPSG and a non-null RefSRS.
            int Pindex = 0;
            if ((GeogEPSG >= 0) && (RefSRS != null))
            {
                string T, ProjectionType = RefSRS.GetAttrValue("PROJECTION", 0);
                MapProjection Pro = new MapProjection();    // local empty test instance of MapProjection
                if (Pro.SetLLSRS("EPSG:" + GeogEPSG))
                {
                    // Side effect: Lon_0 through UTMzone are overwritten from the boxes, and these
                    // values are used to build each trial SRS.
                    LoadMapvalsFromTextBoxes(false);     // as a minimum, want to pick up lat0,lon0
                    for (int ik = 1; ik < CB_ProjNames.Items.Count; ik++)  // item 0 = "n/a"
                    {
                        // Names whose SRS cannot be built with these parameters are skipped, and
                        // the first match ends the search.
                        if (Pro.SetXYSRS(CB_ProjNames.Items[ik].ToString(), Lon_0, Lat_0, Lat_1, Lat_2, UTMzone, ScaleFactor, 0, 0))
                        {
                            T = Pro.SRS.GetAttrValue("PROJECTION", 0);
                            if (T == ProjectionType)
                            {
                                Pindex = ik;
                                break;
                            }
                        }
                    }// end of ik loop
                }
            }
            return Pindex;

        }// end of LookupProjection
        //*****************************
        void LookupGeogCS(SpatialReference RefSRS, out int Index, out int EPSGnum)
        {
            SpatialReference Srs;
            string CandDatum, RefDatum;
            // Matches RefSRS against each combo entry by datum name or by GEOGCS name; either one
            // is enough.
            string Aname = RefSRS.GetAttrValue("GEOGCS", 0);
            RefDatum = RefSRS.GetAttrValue("DATUM", 0);
            string CandName,SS;
            RefSRS.CloneGeogCS().ExportToProj4(out SS);
            Aname = RefSRS.CloneGeogCS().GetAttrValue("GEOGCS", 0);
            RefDatum = RefSRS.GetAttrValue("DATUM", 0);

            for (int ig = 0; ig < CB_GeogCS.Items.Count; ig++)
            {
                string S = CB_GeogCS.Items[ig].ToString();
                // Skips "n/a", the only entry without a colon.
                if (S.Contains(":"))     // items in list all contain either ":" or "n/a"
                {
                    // Same " :" rule as GeogCStoEPSG: "4269 : NAD83" gives 4269.
                    int iEpsg = Convert.ToInt32(S.Substring(0, S.IndexOf(':') - 1));
                    Srs = new SpatialReference("");
                    // Each entry is imported from its EPSG code, and entries that OSR cannot
                    // import are passed over.
                    if (Srs.ImportFromEPSG(iEpsg) == 0)
                    {
                        string Z;
                        Srs.CloneGeogCS().ExportToProj4(out Z);
                        CandName = Srs.GetAttrValue("GEOGCS", 0);
                        CandDatum = Srs.GetAttrValue("DATUM", 0);
                        // test for either datum match or for GEOGCS match. This is because the GEOGCS call should
                        // include the datum, but this sometimes causes problems

                        if (RefDatum == CandDatum || Aname == CandName)
                        {
                            // The first hit wins, so the four promoted systems near the top are
                            // preferred over their later duplicates.
                            Index = ig;
                            EPSGnum = iEpsg;
                            return;
                        }
                    }
                }
            }
            // No match gives -1 and eValue; ValidateAllFields then stores eValue in GeogEPSG.
            Index = -1;
            EPSGnum = eValue;

        }// end of LookupGeogCS()
        //******************************
        void Fill_WKT_Box(string WKT)
        {
            // An empty string blanks the box, and 1 or 2 characters (ValidateAllFields passes " ")
            // show "n/a". Anything longer is split into lines.
            if (WKT.Length == 0) TB_wkt.Text = "";
            else if (WKT.Length < 3) TB_wkt.Text = "n/a";
            else
            {
                // Pretty WKT spans several lines, and TextBox.Lines takes one array element per
                // line.
                string[] A = WKT.Split(new char[] { '\n' });
                TB_wkt.Lines = A;
            }
       }
        //***
        public void Fill_WKT_Box(SpatialReference SRS)
        {
            // A missing SRS shows "n/a" instead of calling the export.
            if (SRS != null)
            {
                string S;
                SRS.ExportToPrettyWkt(out S, 0);
                Fill_WKT_Box(S);
            }
            else
            {
                TB_wkt.Text = "n/a";
            }
        }// end of Fill_WKT_Box()
        //***************************
        void CB_Round_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No RemoveEmptyEntries here, but each stored item has single inner spaces after Trim.
            // "2.5 MINUTES" splits into ["2.5","MINUTES"] and gives 2.5 minutes.
            string[] Sa = CB_Round.SelectedItem.ToString().Trim().ToUpper().Split(new char[] { ' ' });
            if (Sa[0].Contains("NO"))
            {
                roundLonLatMinutes = 0;
            }
            else
            {
                roundLonLatMinutes = Convert.ToDouble(Sa[0]);
                // Degree items are turned into minutes, so "  10 Degrees" gives 600.
                if (Sa[1].Contains("DEG")) roundLonLatMinutes *= 60;
            }
        }// end of CB_Round_SelectedIndexChanged()
        //**************************************
        protected override void Dispose(bool disposing)
        {
            // components is null in this form, so only the base class disposal does work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }// end of Dispose
        //**************************************
        private void InitializeComponent()
        {
            this.GB_Projection = new System.Windows.Forms.GroupBox();
            this.TB_BestFitText = new System.Windows.Forms.TextBox();
            this.RB_Fit = new System.Windows.Forms.RadioButton();
            this.RB_Pick = new System.Windows.Forms.RadioButton();
            this.RB_Proj4 = new System.Windows.Forms.RadioButton();
            this.RB_Epsg = new System.Windows.Forms.RadioButton();
            this.CB_ProjNames = new System.Windows.Forms.ComboBox();
            this.TB_Proj4 = new System.Windows.Forms.TextBox();
            this.TB_Epsg = new System.Windows.Forms.TextBox();
            this.BTN_ApplyProj4 = new System.Windows.Forms.Button();
            this.BTN_ApplyEpsg = new System.Windows.Forms.Button();
            this.GB_Map = new System.Windows.Forms.GroupBox();
            this.BTN_ApplyMapParameters = new System.Windows.Forms.Button();
            this.CB_GeogCS = new System.Windows.Forms.ComboBox();
            this.LBL_GeogCS = new System.Windows.Forms.Label();
            this.TB_utmZone = new System.Windows.Forms.TextBox();
            this.TB_lat2 = new System.Windows.Forms.TextBox();
            this.TB_lat1 = new System.Windows.Forms.TextBox();
            this.TB_lat0 = new System.Windows.Forms.TextBox();
            this.TB_lon0 = new System.Windows.Forms.TextBox();
            this.LBL_utmZone = new System.Windows.Forms.Label();
            this.LBL_lat2 = new System.Windows.Forms.Label();
            this.LBL_lat1 = new System.Windows.Forms.Label();
            this.LBL_lat0 = new System.Windows.Forms.Label();
            this.LBL_lon0 = new System.Windows.Forms.Label();
            this.GB_ControlMark = new System.Windows.Forms.GroupBox();
            this.LBL_Round = new System.Windows.Forms.Label();
            this.CB_Round = new System.Windows.Forms.ComboBox();
            this.RB_Grid = new System.Windows.Forms.RadioButton();
            this.RB_NoGrid = new System.Windows.Forms.RadioButton();
            this.PNL_LayoutContainer = new System.Windows.Forms.Panel();
            this.gb_wkt = new System.Windows.Forms.GroupBox();
            this.TB_wkt = new System.Windows.Forms.TextBox();
            this.GB_Projection.SuspendLayout();
            this.GB_Map.SuspendLayout();
            this.GB_ControlMark.SuspendLayout();
            this.PNL_LayoutContainer.SuspendLayout();
            this.gb_wkt.SuspendLayout();
            this.SuspendLayout();
            // 
            // GB_Projection
            // 
            this.GB_Projection.Controls.Add(this.TB_BestFitText);
            this.GB_Projection.Controls.Add(this.RB_Fit);
            this.GB_Projection.Controls.Add(this.RB_Pick);
            this.GB_Projection.Controls.Add(this.RB_Proj4);
            this.GB_Projection.Controls.Add(this.RB_Epsg);
            this.GB_Projection.Controls.Add(this.CB_ProjNames);
            this.GB_Projection.Controls.Add(this.TB_Proj4);
            this.GB_Projection.Controls.Add(this.TB_Epsg);
            this.GB_Projection.Controls.Add(this.BTN_ApplyProj4);
            this.GB_Projection.Controls.Add(this.BTN_ApplyEpsg);
            this.GB_Projection.Location = new System.Drawing.Point(3, 3);
            this.GB_Projection.Name = "GB_Projection";
            this.GB_Projection.Size = new System.Drawing.Size(302, 309);
            this.GB_Projection.TabIndex = 0;
            this.GB_Projection.TabStop = false;
            this.GB_Projection.Text = "Projection";
            // 
            // TB_BestFitText
            // 
            this.TB_BestFitText.BackColor = System.Drawing.SystemColors.Control;
            this.TB_BestFitText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TB_BestFitText.Location = new System.Drawing.Point(18, 247);
            this.TB_BestFitText.Multiline = true;
            this.TB_BestFitText.Name = "TB_BestFitText";
            this.TB_BestFitText.Size = new System.Drawing.Size(254, 48);
            this.TB_BestFitText.TabIndex = 11;
            this.TB_BestFitText.Text = "Requires geographic coordinate system. Other map parameters will be used as provided. Parameters left blank will be calculated from map extent.\r\n";
            // 
            // RB_Fit
            // 
            this.RB_Fit.AutoSize = true;
            this.RB_Fit.Location = new System.Drawing.Point(18, 224);
            this.RB_Fit.Name = "RB_Fit";
            this.RB_Fit.Size = new System.Drawing.Size(160, 17);
            this.RB_Fit.TabIndex = 10;
            this.RB_Fit.TabStop = true;
            this.RB_Fit.Text = "Leave Undefined for Best Fit";
            this.RB_Fit.UseVisualStyleBackColor = true;
            this.RB_Fit.CheckedChanged += new System.EventHandler(this.RB_Changed);
            // 
            // RB_Pick
            // 
            this.RB_Pick.AutoSize = true;
            this.RB_Pick.Location = new System.Drawing.Point(18, 174);
            this.RB_Pick.Name = "RB_Pick";
            this.RB_Pick.Size = new System.Drawing.Size(91, 17);
            this.RB_Pick.TabIndex = 9;
            this.RB_Pick.TabStop = true;
            this.RB_Pick.Text = "Pick From List";
            this.RB_Pick.UseVisualStyleBackColor = true;
            this.RB_Pick.CheckedChanged += new System.EventHandler(this.RB_Changed);
            // 
            // RB_Proj4
            // 
            this.RB_Proj4.AutoSize = true;
            this.RB_Proj4.Location = new System.Drawing.Point(18, 72);
            this.RB_Proj4.Name = "RB_Proj4";
            this.RB_Proj4.Size = new System.Drawing.Size(73, 17);
            this.RB_Proj4.TabIndex = 8;
            this.RB_Proj4.TabStop = true;
            this.RB_Proj4.Text = "Proj4 Text";
            this.RB_Proj4.UseVisualStyleBackColor = true;
            this.RB_Proj4.CheckedChanged += new System.EventHandler(this.RB_Changed);
            // 
            // RB_Epsg
            // 
            this.RB_Epsg.AutoSize = true;
            this.RB_Epsg.Location = new System.Drawing.Point(18, 22);
            this.RB_Epsg.Name = "RB_Epsg";
            this.RB_Epsg.Size = new System.Drawing.Size(74, 17);
            this.RB_Epsg.TabIndex = 7;
            this.RB_Epsg.TabStop = true;
            this.RB_Epsg.Text = "EPSG No.";
            this.RB_Epsg.UseVisualStyleBackColor = true;
            this.RB_Epsg.CheckedChanged += new System.EventHandler(this.RB_Changed);
            // 
            // CB_ProjNames
            // 
            this.CB_ProjNames.FormattingEnabled = true;
            this.CB_ProjNames.Location = new System.Drawing.Point(18, 197);
            this.CB_ProjNames.Name = "CB_ProjNames";
            this.CB_ProjNames.Size = new System.Drawing.Size(192, 21);
            this.CB_ProjNames.TabIndex = 6;
            this.CB_ProjNames.SelectedIndexChanged += new System.EventHandler(this.CB_ProjNames_SelectedIndexChanged);
            this.CB_ProjNames.SelectionChangeCommitted += new System.EventHandler(this.CB_ProjNames_SelectionChangeCommitted);
            // 
            // TB_Proj4
            // 
            this.TB_Proj4.Location = new System.Drawing.Point(18, 95);
            this.TB_Proj4.Multiline = true;
            this.TB_Proj4.Name = "TB_Proj4";
            this.TB_Proj4.Size = new System.Drawing.Size(192, 73);
            this.TB_Proj4.TabIndex = 3;
            this.TB_Proj4.TextChanged += new System.EventHandler(this.TB_EpsgOrProj4Change);
            // 
            // TB_Epsg
            // 
            this.TB_Epsg.Location = new System.Drawing.Point(18, 43);
            this.TB_Epsg.Name = "TB_Epsg";
            this.TB_Epsg.Size = new System.Drawing.Size(74, 20);
            this.TB_Epsg.TabIndex = 2;
            this.TB_Epsg.TextChanged += new System.EventHandler(this.TB_EpsgOrProj4Change);
            this.TB_Epsg.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // BTN_ApplyProj4
            // 
            this.BTN_ApplyProj4.Location = new System.Drawing.Point(215, 95);
            this.BTN_ApplyProj4.Name = "BTN_ApplyProj4";
            this.BTN_ApplyProj4.Size = new System.Drawing.Size(75, 23);
            this.BTN_ApplyProj4.TabIndex = 1;
            this.BTN_ApplyProj4.Text = "Apply";
            this.BTN_ApplyProj4.UseVisualStyleBackColor = true;
            this.BTN_ApplyProj4.Click += new System.EventHandler(this.BTN_ApplyProj4_Click);
            // 
            // BTN_ApplyEpsg
            // 
            this.BTN_ApplyEpsg.Location = new System.Drawing.Point(98, 41);
            this.BTN_ApplyEpsg.Name = "BTN_ApplyEpsg";
            this.BTN_ApplyEpsg.Size = new System.Drawing.Size(75, 23);
            this.BTN_ApplyEpsg.TabIndex = 0;
            this.BTN_ApplyEpsg.Text = "Apply";
            this.BTN_ApplyEpsg.UseVisualStyleBackColor = true;
            this.BTN_ApplyEpsg.Click += new System.EventHandler(this.BTN_ApplyEpsg_Click);
            // 
            // GB_Map
            // 
            this.GB_Map.Controls.Add(this.BTN_ApplyMapParameters);
            this.GB_Map.Controls.Add(this.CB_GeogCS);
            this.GB_Map.Controls.Add(this.LBL_GeogCS);
            this.GB_Map.Controls.Add(this.TB_utmZone);
            this.GB_Map.Controls.Add(this.TB_lat2);
            this.GB_Map.Controls.Add(this.TB_lat1);
            this.GB_Map.Controls.Add(this.TB_lat0);
            this.GB_Map.Controls.Add(this.TB_lon0);
            this.GB_Map.Controls.Add(this.LBL_utmZone);
            this.GB_Map.Controls.Add(this.LBL_lat2);
            this.GB_Map.Controls.Add(this.LBL_lat1);
            this.GB_Map.Controls.Add(this.LBL_lat0);
            this.GB_Map.Controls.Add(this.LBL_lon0);
            this.GB_Map.Location = new System.Drawing.Point(311, 3);
            this.GB_Map.Name = "GB_Map";
            this.GB_Map.Size = new System.Drawing.Size(242, 264);
            this.GB_Map.TabIndex = 1;
            this.GB_Map.TabStop = false;
            this.GB_Map.Text = "Map Parameters";
            // 
            // BTN_ApplyMapParameters
            // 
            this.BTN_ApplyMapParameters.Location = new System.Drawing.Point(9, 218);
            this.BTN_ApplyMapParameters.Name = "BTN_ApplyMapParameters";
            this.BTN_ApplyMapParameters.Size = new System.Drawing.Size(107, 23);
            this.BTN_ApplyMapParameters.TabIndex = 12;
            this.BTN_ApplyMapParameters.Text = "Apply Parameters";
            this.BTN_ApplyMapParameters.UseVisualStyleBackColor = true;
            this.BTN_ApplyMapParameters.Click += new System.EventHandler(this.BTN_ApplyMapParameters_Click);
            // 
            // CB_GeogCS
            // 
            this.CB_GeogCS.FormattingEnabled = true;
            this.CB_GeogCS.Location = new System.Drawing.Point(9, 180);
            this.CB_GeogCS.Name = "CB_GeogCS";
            this.CB_GeogCS.Size = new System.Drawing.Size(218, 21);
            this.CB_GeogCS.TabIndex = 11;
            this.CB_GeogCS.SelectedIndexChanged += new System.EventHandler(this.CB_GeogCS_SelectedIndexChanged);
            this.CB_GeogCS.SelectionChangeCommitted += new System.EventHandler(this.CB_GeogCS_SelectionChangeCommitted);
            // 
            // LBL_GeogCS
            // 
            this.LBL_GeogCS.AutoSize = true;
            this.LBL_GeogCS.Location = new System.Drawing.Point(6, 164);
            this.LBL_GeogCS.Name = "LBL_GeogCS";
            this.LBL_GeogCS.Size = new System.Drawing.Size(138, 13);
            this.LBL_GeogCS.TabIndex = 10;
            this.LBL_GeogCS.Text = "Geographic (lat/lon) System";
            // 
            // TB_utmZone
            // 
            this.TB_utmZone.Location = new System.Drawing.Point(9, 134);
            this.TB_utmZone.Name = "TB_utmZone";
            this.TB_utmZone.Size = new System.Drawing.Size(78, 20);
            this.TB_utmZone.TabIndex = 9;
            this.TB_utmZone.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_MapParameters_KeyUp);
            this.TB_utmZone.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // TB_lat2
            // 
            this.TB_lat2.Location = new System.Drawing.Point(125, 81);
            this.TB_lat2.Name = "TB_lat2";
            this.TB_lat2.Size = new System.Drawing.Size(75, 20);
            this.TB_lat2.TabIndex = 8;
            this.TB_lat2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_MapParameters_KeyUp);
            this.TB_lat2.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // TB_lat1
            // 
            this.TB_lat1.Location = new System.Drawing.Point(9, 84);
            this.TB_lat1.Name = "TB_lat1";
            this.TB_lat1.Size = new System.Drawing.Size(75, 20);
            this.TB_lat1.TabIndex = 7;
            this.TB_lat1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_MapParameters_KeyUp);
            this.TB_lat1.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // TB_lat0
            // 
            this.TB_lat0.Location = new System.Drawing.Point(127, 38);
            this.TB_lat0.Name = "TB_lat0";
            this.TB_lat0.Size = new System.Drawing.Size(75, 20);
            this.TB_lat0.TabIndex = 6;
            this.TB_lat0.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_MapParameters_KeyUp);
            this.TB_lat0.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // TB_lon0
            // 
            this.TB_lon0.Location = new System.Drawing.Point(9, 38);
            this.TB_lon0.Name = "TB_lon0";
            this.TB_lon0.Size = new System.Drawing.Size(75, 20);
            this.TB_lon0.TabIndex = 5;
            this.TB_lon0.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_MapParameters_KeyUp);
            this.TB_lon0.Leave += new System.EventHandler(this.TB_Leave);
            // 
            // LBL_utmZone
            // 
            this.LBL_utmZone.AutoSize = true;
            this.LBL_utmZone.Location = new System.Drawing.Point(6, 118);
            this.LBL_utmZone.Name = "LBL_utmZone";
            this.LBL_utmZone.Size = new System.Drawing.Size(57, 13);
            this.LBL_utmZone.TabIndex = 4;
            this.LBL_utmZone.Text = "UTM zone";
            // 
            // LBL_lat2
            // 
            this.LBL_lat2.AllowDrop = true;
            this.LBL_lat2.AutoSize = true;
            this.LBL_lat2.Location = new System.Drawing.Point(122, 65);
            this.LBL_lat2.Name = "LBL_lat2";
            this.LBL_lat2.Size = new System.Drawing.Size(30, 13);
            this.LBL_lat2.TabIndex = 3;
            this.LBL_lat2.Text = "lat_2";
            // 
            // LBL_lat1
            // 
            this.LBL_lat1.AutoSize = true;
            this.LBL_lat1.Location = new System.Drawing.Point(6, 68);
            this.LBL_lat1.Name = "LBL_lat1";
            this.LBL_lat1.Size = new System.Drawing.Size(30, 13);
            this.LBL_lat1.TabIndex = 2;
            this.LBL_lat1.Text = "lat_1";
            // 
            // LBL_lat0
            // 
            this.LBL_lat0.AutoSize = true;
            this.LBL_lat0.Location = new System.Drawing.Point(124, 22);
            this.LBL_lat0.Name = "LBL_lat0";
            this.LBL_lat0.Size = new System.Drawing.Size(30, 13);
            this.LBL_lat0.TabIndex = 1;
            this.LBL_lat0.Text = "lat_0";
            // 
            // LBL_lon0
            // 
            this.LBL_lon0.AutoSize = true;
            this.LBL_lon0.Location = new System.Drawing.Point(6, 22);
            this.LBL_lon0.Name = "LBL_lon0";
            this.LBL_lon0.Size = new System.Drawing.Size(33, 13);
            this.LBL_lon0.TabIndex = 0;
            this.LBL_lon0.Text = "lon_0";
            // 
            // GB_ControlMark
            // 
            this.GB_ControlMark.Controls.Add(this.LBL_Round);
            this.GB_ControlMark.Controls.Add(this.CB_Round);
            this.GB_ControlMark.Controls.Add(this.RB_Grid);
            this.GB_ControlMark.Controls.Add(this.RB_NoGrid);
            this.GB_ControlMark.Location = new System.Drawing.Point(3, 328);
            this.GB_ControlMark.Name = "GB_ControlMark";
            this.GB_ControlMark.Size = new System.Drawing.Size(302, 123);
            this.GB_ControlMark.TabIndex = 3;
            this.GB_ControlMark.TabStop = false;
            this.GB_ControlMark.Text = "Control Mark Layout";
            // 
            // LBL_Round
            // 
            this.LBL_Round.AutoSize = true;
            this.LBL_Round.Location = new System.Drawing.Point(4, 67);
            this.LBL_Round.Name = "LBL_Round";
            this.LBL_Round.Size = new System.Drawing.Size(183, 13);
            this.LBL_Round.TabIndex = 7;
            this.LBL_Round.Text = "Round control mark lon/lat to nearest";
            // 
            // CB_Round
            // 
            this.CB_Round.FormattingEnabled = true;
            this.CB_Round.Items.AddRange(new object[] {
            "No rounding",
            "   1 Minute",
            "   2 Minutes",
            "2.5 Minutes",
            "   5 Minutes",
            " 10 Minutes",
            " 15 Minutes",
            " 30 Minutes",
            "   1 Degree",
            "   2 Degrees",
            "   5 Degrees",
            " 10 Degrees",
            " 15 Degrees",
            " 20 Degrees",
            " 30 Degrees",
            " 45 Degrees",
            " 60 Degrees"});
            this.CB_Round.Location = new System.Drawing.Point(7, 85);
            this.CB_Round.Name = "CB_Round";
            this.CB_Round.Size = new System.Drawing.Size(94, 21);
            this.CB_Round.TabIndex = 6;
            this.CB_Round.SelectedIndexChanged += new System.EventHandler(this.CB_Round_SelectedIndexChanged);
            // 
            // RB_Grid
            // 
            this.RB_Grid.AutoSize = true;
            this.RB_Grid.Checked = true;
            this.RB_Grid.Location = new System.Drawing.Point(7, 22);
            this.RB_Grid.Name = "RB_Grid";
            this.RB_Grid.Size = new System.Drawing.Size(62, 17);
            this.RB_Grid.TabIndex = 1;
            this.RB_Grid.TabStop = true;
            this.RB_Grid.Tag = "";
            this.RB_Grid.Text = "Gridded";
            this.RB_Grid.UseVisualStyleBackColor = true;
            // 
            // RB_NoGrid
            // 
            this.RB_NoGrid.AutoSize = true;
            this.RB_NoGrid.Location = new System.Drawing.Point(7, 39);
            this.RB_NoGrid.Name = "RB_NoGrid";
            this.RB_NoGrid.Size = new System.Drawing.Size(61, 17);
            this.RB_NoGrid.TabIndex = 0;
            this.RB_NoGrid.Text = "No Grid";
            this.RB_NoGrid.UseVisualStyleBackColor = true;
            // 
            // PNL_LayoutContainer
            // 
            this.PNL_LayoutContainer.Controls.Add(this.gb_wkt);
            this.PNL_LayoutContainer.Controls.Add(this.GB_Projection);
            this.PNL_LayoutContainer.Controls.Add(this.GB_ControlMark);
            this.PNL_LayoutContainer.Controls.Add(this.GB_Map);
            this.PNL_LayoutContainer.Location = new System.Drawing.Point(12, 12);
            this.PNL_LayoutContainer.Name = "PNL_LayoutContainer";
            this.PNL_LayoutContainer.Size = new System.Drawing.Size(640, 513);
            this.PNL_LayoutContainer.TabIndex = 4;
            // 
            // gb_wkt
            // 
            this.gb_wkt.Controls.Add(this.TB_wkt);
            this.gb_wkt.Location = new System.Drawing.Point(320, 308);
            this.gb_wkt.Name = "gb_wkt";
            this.gb_wkt.Size = new System.Drawing.Size(317, 192);
            this.gb_wkt.TabIndex = 4;
            this.gb_wkt.TabStop = false;
            this.gb_wkt.Text = "Projection WKT";
            // 
            // TB_wkt
            // 
            this.TB_wkt.BackColor = System.Drawing.SystemColors.Control;
            this.TB_wkt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_wkt.Location = new System.Drawing.Point(12, 22);
            this.TB_wkt.Multiline = true;
            this.TB_wkt.Name = "TB_wkt";
            this.TB_wkt.ReadOnly = true;
            this.TB_wkt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TB_wkt.Size = new System.Drawing.Size(100, 20);
            this.TB_wkt.TabIndex = 0;
            // 
            // MapInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(672, 719);
            this.Controls.Add(this.PNL_LayoutContainer);
            this.Name = "MapInformation";
            this.Text = "Map Information";
            this.Leave += new System.EventHandler(this.ProjectionLayout_Leave);
            this.GB_Projection.ResumeLayout(false);
            this.GB_Projection.PerformLayout();
            this.GB_Map.ResumeLayout(false);
            this.GB_Map.PerformLayout();
            this.GB_ControlMark.ResumeLayout(false);
            this.GB_ControlMark.PerformLayout();
            this.PNL_LayoutContainer.ResumeLayout(false);
            this.gb_wkt.ResumeLayout(false);
            this.gb_wkt.PerformLayout();
            this.ResumeLayout(false);

        }// end of InitializeComponent

    }// end of class
}// end of namespace
