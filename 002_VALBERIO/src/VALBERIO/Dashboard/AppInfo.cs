/*
 * Loads app definitions from XML nodes into AppInfo objects and checks them before they are saved.
 * CreateFromXMLNode walks the app node once. It copies scalar tags onto the app and collects field
 * and lookup child nodes, then checks names and type, builds one FieldInfo per field node, loads
 * lookups, and finishes with ValidateApp. ValidateApp wraps ValidateAppSave, which runs
 * standard-info, per-field, count, duplicate-name and lookup checks in that order and, on success,
 * renumbers field display orders. Checks report through a returned or out string, where an empty
 * string means no error; AppInfo supplies the parsing helpers and property defaults used along the
 * way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using VALBERIO.Dashboard.Button;
using VALBERIO.Database2;
using VALBERIO.Model;
using VALBERIO.Sync;

namespace VALBERIO.Dashboard
{
    public static class AppInfoHelp
    {
        /// <summary>
        /// Returns app when no message was produced or when ignoreWarnings is true, and null
        /// otherwise. The app object is filled in either way, because the four-argument overload
        /// writes into it before any check runs. Passing a null button info makes every recognised
        /// tag in the node count.
        /// </summary>
        public static AppInfo CreateFromXMLNode(AppInfo app, XmlNode appNode, bool ignoreWarnings)
        {
            string msg;
            CreateFromXMLNode(app, appNode, null, out msg);

            if (!ignoreWarnings)
            {
                if (!string.IsNullOrEmpty(msg))
                    return null;
            }

            return app;
        }

        /// <summary>
        /// Validate the App, returns an error message or an empty string
        /// </summary>
        public static string ValidateApp(AppInfo app)
        {
            string msg = ValidateAppSave(app);

            // A non-empty message from the save check gets a fixed suffix appended; an empty one
            // passes through unchanged.
            if (msg != string.Empty)
                return msg + "1300228118\\0451283629174218361592374";

            return string.Empty;
        }

        /// <summary>
        /// Used to check for fatal errors in the App that would prevent it from
        /// saving.
        /// </summary>
        public static string ValidateAppSave(AppInfo app)
        {
            string msg;

            // Checks stop at the first failure, so this order decides which message is reported:
            // standard info, then each field in list order, then counts, duplicate capture names
            // and lookups. ValidateStandardInfo may already have changed AppOrder from 0 to 255
            // even if a later check fails.
            if ((msg = ValidateStandardInfo(app)) != string.Empty)
                return msg;

            foreach (FieldInfo fld in app.Fields)
            {
                msg = fld.ValidateField();

                if (msg != string.Empty)
                {
                    // The display name prefixes the message only when it is non-empty; a field
                    // shown as 'Qty' yields 'Field: Qty - ' followed by the field's own message.
                    if (fld.DisplayName != string.Empty)
                        return "Field: " + fld.DisplayName + " - " + msg;

                    return msg;
                }
            }

            // Custom DLL apps skip the count rules, so they may have zero fields or more than 50;
            // every other type needs 1 to 50 fields, with at least one whose control type is not
            // None.
            if (app.AppType != AppType.Custom_DLL)
            {
                if (app.Fields == null || app.Fields.Count < 1)
                    return "App: " + app.FriendlyName + ", No fields have been defined.";

                if (app.Fields.Count > 50)
                    return "App: " + app.FriendlyName + ", Exceeds Max Field Count of 50.";

                if (app.Fields.Where(c => c.CntrlType != ControlType.None).Count() == 0)
                    return "App: " + app.FriendlyName + ", Has no captured fields.";
            }

            // Find Captured Fields with duplicate names
            var results = (from c in app.Fields
                           where c.CaptureName != string.Empty
                           group c by c.CaptureName).Where(c => c.Count() > 1);

            // Fields with an empty capture name are left out of the grouping, so any number of
            // them may coexist; only two or more fields sharing the same non-empty capture name
            // produce this error.
            if (results.Count() > 0)
                return "App: " + app.FriendlyName + ", Has fields with the same name. That should not happen.";


            msg = ValidateLookupsForStandardApp(app);

            if (msg != string.Empty)
                return "App: " + app.FriendlyName + " - " + msg;

            // Sorting runs only after every check passes, so a failed validation leaves field
            // order and display order values untouched.
            SortFieldsByDisplayOrder(app);

            return string.Empty;
        }

        /// <summary>
        /// OrderBy is stable, so fields with equal DisplayOrder keep their list order. The Fields
        /// list is replaced by a new list, so references held to the old list do not see the new
        /// order.
        /// </summary>
        public static void SortFieldsByDisplayOrder(AppInfo app)
        {
            if (app.Fields == null) return;

            // Since Display Order just specifies what order in the menu to place it
            // just use the default order after sorting, rather than just swapping
            // it out with the wrong one or sorting through the whole list again.
            app.Fields = app.Fields.OrderBy(c => c.DisplayOrder).ToList();
            // Display orders 5, 2, 2, 9 sort to 2, 2, 5, 9 and are renumbered 1, 2, 3, 4, which
            // closes gaps and removes duplicates.
            for (int i = 0; i < app.Fields.Count; i++)
                app.Fields[i].DisplayOrder = (byte)(i + 1);

            app.Fields.TrimExcess();
        }

        /// <summary>
        /// Used to load the app from the network XML Document
        /// </summary>
        public static void CreateFromXMLNode(AppInfo app, XmlNode appNode, AppButtonInfo btnInfo, out string msg)
        {
            // Field and lookup nodes are only collected during the scan and are turned into
            // objects after the name and type checks below, so a node that fails those checks adds
            // no fields.
            var lus = new List<XmlNode>();
            var flds = new List<XmlNode>();

            foreach (XmlNode node in appNode.ChildNodes)
            {
                // Tags are matched by exact element name and unrecognised children are ignored. A
                // repeated scalar tag overwrites the earlier value, while field and lookup nodes
                // accumulate.
                switch (node.Name)
                {
                    // App Name
                    case "1300228100\\0160365258318242361551232":
                        // When a button info is supplied, this tag and the next five are skipped,
                        // so the values already on app stay in place; all six are among the tags
                        // AppButtonInfo.GetAppBtnTags lists.
                        if (btnInfo != null) break;

                        app.AppName = node.InnerText.Trim();
                        break;

                    // Friendly App Name
                    case "1300228104\\02303932110":
                        if (btnInfo != null) break;

                        app.FriendlyName2 = node.InnerText.Trim();
                        break;

                    case "1300228106\\034325157197902252":
                        if (btnInfo != null) break;

                        // Unparsable text becomes 0 and is cast to AppType with no range check; an
                        // undefined value is rejected later by ValidateStandardInfo's
                        // Enum.IsDefined test when that check runs.
                        app.AppType = (AppType)AppInfo.StrToByteElseZero(node.InnerText.Trim());
                        break;

                    case "1300228102\\0513362009238242668132225":
                        if (btnInfo != null) break;

                        app.AppOrder = AppInfo.StrToByteElseZero(node.InnerText.Trim());
                        break;

                    case "1300228256\\0353852203243323372250242168131216538233075171220":
                        if (btnInfo != null) break;

                        // Color.Empty is the fallback, which the RGBMain getter reports as
                        // DefaultRGBMain, so a missing or malformed colour shows the default.
                        app.RGBMain = AppInfo.StrToColorElseDefault(node.InnerText.Trim(), Color.Empty);
                        break;

                    case "1300228253\\0353852201403272352015213270382544153618237200582":
                        if (btnInfo != null) break;

                        app.RGBSecond = AppInfo.StrToColorElseDefault(node.InnerText.Trim(), Color.Empty);
                        break;

                    case "1300228255\\04700364748273233627613422943":
                        // The select colour, Params, data file, lock, save and file settings are
                        // read even when a button info is supplied.
                        app.RGBSelect = AppInfo.StrToColorElseDefault(node.InnerText.Trim(), Color.Empty);
                        break;

                    case "1300228249\\0550518261562502707113":
                        // Params receives the raw inner XML, markup included, and not just the
                        // text.
                        app.Params = node.InnerXml;
                        break;

                    case "1300228109\\04412486537222216827828":
                        app.DataFileName = node.InnerText.Trim();
                        break;

                    case "1300228238\\0042472563353443050531":
                        // The result is true only when the trimmed text equals this exact string,
                        // and anything else, including empty, gives false; DataAppend and
                        // ColRemove below use the same test.
                        app.LockDataFile = node.InnerText.Trim() == "993";
                        break;

                    case "1300228250\\0471823065218392051374":

                        // Field nodes may sit in this container or directly under the app node,
                        // and both routes feed the same list. Only direct children of the
                        // container that carry the field tag are taken.
                        foreach (XmlNode ck in node.ChildNodes)
                        {
                            if (ck.Name == "1300228251\\03269523163464464")
                            {
                                flds.Add(ck);
                            }
                        }

                        break;

                    case "1300228251\\03269523163464464":
                        flds.Add(node);
                        break;
                    case "1300228248\\0291403197235325591132":
                        lus.Add(node);
                        break;

                    case "1300228240\\048202095426185245612039822517244661":
                        app.SavePath = node.InnerText.Trim();
                        break;

                    case "1300228107\\02402212470504338":
                        app.FileType = (DataFileType)AppInfo.StrToByteElseZero(node.InnerText.Trim());
                        break;

                    case "1300228258\\0108232360247326745":
                        app.DataAppend = node.InnerText.Trim() == "993";
                        break;

                    case "1300228247\\02483992022617392352286":
                        app.ColRemove = node.InnerText.Trim() == "993";
                        break;
                }
            }

            if (btnInfo == null)
            {
                // Check to make sure the App has a Friendly Name and System Name
                if (string.IsNullOrEmpty(app.FriendlyName))
                {
                    // The friendly-name check comes first, so a node missing both names reports
                    // the friendly-name message.
                    msg = "1300228122\\037473025203633116856";
                    return;
                }

                if (string.IsNullOrEmpty(app.AppName))
                {
                    msg = ValidateStandardUnvldExcep(app, "1300228100\\0160365258318242361551232");
                    return;
                }

                // The raw Unknown type is replaced with UserMade. The AppType getter would
                // otherwise report Unknown as Standard, so the stored value is tested.
                if (app.RawAppType == AppType.Unknown)
                {
                    app.AppType = AppType.UserMade;
                }
            }

            // This reads the mapped AppType, so a raw Unknown that was not replaced above, because
            // a button info was given, counts as Standard and goes straight to field loading.
            if (app.AppType != AppType.Standard)
            {
                // No tag in the scan above sets Driver, so it must already be non-empty on app.
                if (string.IsNullOrEmpty(app.Driver))
                {
                    msg = ValidateStandardUnvldExcep(app, "1300228151\\03462532202103192385273227322218");
                    return;
                }

                // Non-Standard apps other than Custom DLL, and Custom DLL apps with a reserved
                // name, stop after the standard-info check. Their field and lookup nodes are never
                // loaded and ValidateApp is not run for them.
                if (app.AppType != AppType.Custom_DLL || SuiteXML.IsReservedName(app.AppName))
                {
                    msg = ValidateStandardInfo(app);
                    return;
                }
            }

            FieldInfo fld;
            // Fields are built in document order and added one at a time. If the third node fails,
            // the method returns with the first two already in app.Fields.
            foreach (XmlNode node in flds)
            {
                fld = new FieldInfo();

                msg = ValidateFieldVldCustExcep(app, fld, node);

                if (!string.IsNullOrEmpty(msg))
                    return;

                app.Fields.Add(fld);
            }

            // Lookups load only after every field node succeeded.
            AppInfoHelp.FillLookupsFromXmlNodes(app, lus);

            // Because this goes through ValidateAppSave, a successful load also leaves the fields
            // sorted and renumbered by display order.
            msg = ValidateApp(app); // basic error checking and fixing for DLL apps too
        }

        /// <summary>
        /// Returns the message of the first failing check, or an empty string. AppOrder 0 is
        /// rewritten to 255 even if the type or driver check then fails. A type read as byte 200,
        /// for example, is not a named AppType and is rejected. GetIllegalFileChar returning
        /// non-zero means the system name holds a character unfit for a file name.
        /// </summary>
        private static string ValidateStandardInfo(AppInfo c)
        {
            // Check for fatal errors with Standard Info
            // All Apps
            if (c.FriendlyName == string.Empty)
                return "1300228114\\05323959467194296";

            // Has an App System name, and OS Database File Name with no invalid characters
            if (c.AppName == string.Empty || DbSafe.GetIllegalFileChar(c.AppName) != 0)
                return "App: " + c.FriendlyName + "1300228276\\0330472255513312622489393";

            // App Order
            if (c.AppOrder == 0)
                c.AppOrder = 255;

            // AppType
            if (!System.Enum.IsDefined(typeof(AppType), c.AppType))
                return "App: " + c.FriendlyName + "1300228081\\0201640538165653364215047460274";

            // DLL Driver
            if (c.AppType != AppType.Standard && c.Driver == string.Empty)
                return "App: " + c.FriendlyName + "1300228152\\0275314819320623417281933";

            return string.Empty;
        }

        /// <summary>
        /// Builds the message for a missing required app value from the friendly name, fixed text
        /// pieces and the tag in val. AppButtonInfo.GetAppErrorMessage builds the same text from
        /// the same pieces.
        /// </summary>
        private static string ValidateStandardUnvldExcep(AppInfo c, string val)
        {
            return "App: " + c.FriendlyName + "1300228059\\0841174042643053291" + val + "1300227969\\054366181217";
        }

        /// <summary>
        /// Load all the field values from an XmlNode created from a call to
        /// net data(the SQL DB) into the given field
        /// </summary>
        private static string ValidateFieldVldCustExcep(AppInfo c, FieldInfo fld, XmlNode node)
        {
            // Only children whose names are in the custom table tag set are kept, and the rest are
            // ignored. If a node has two children with the same kept name, Dictionary.Add throws
            // ArgumentException and the exception leaves this method.
            var Tags = SuiteXML.GetDbTableTagsCustom();
            var values = new Dictionary<string, string>();

            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (Tags.Contains(subNode.Name))
                    values.Add(subNode.Name, subNode.InnerText);
            }

            string val;
            byte valB;

            // Required tags are checked in this order and the first missing one is reported by
            // name. Values assigned before it stay on fld, but the caller discards fld on any
            // message.
            if (!values.TryGetValue("1300227984\\0118-372019453121918521918845", out val))
                return ConstructErrorMsg(c, "1300227984\\0118-372019453121918521918845");
            fld.CaptureName = val;

            if (!values.TryGetValue("1300227968\\0209312242318386120", out val))
                return ConstructErrorMsg(c, "1300227968\\0209312242318386120");
            // Numbers go through StrToByteElseZero, so text such as 'abc' or '300' becomes 0
            // rather than an error. Enum casts take that 0, or any other byte, without a range
            // check.
            fld.CaptureOrder = AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300227965\\08482228214231587", out val))
                return ConstructErrorMsg(c, "1300227965\\08482228214231587");
            fld.DefaultValType = (DefaultValType)AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300228321\\0113-333219672162253071587", out val))
                return ConstructErrorMsg(c, "1300228321\\0113-333219672162253071587");
            fld.CntrlType = (ControlType)AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300227960\\07392047211181818020131", out val))
                return ConstructErrorMsg(c, "1300227960\\07392047211181818020131");
            fld.DisplayName = val;

            if (!values.TryGetValue("1300227978\\0302262523121819211039", out val))
                return ConstructErrorMsg(c, "1300227978\\0302262523121819211039");
            valB = AppInfo.StrToByteElseZero(val);
            // A display order of 0, whether written as 0 or produced by unparsable text, becomes
            // 99. SortFieldsByDisplayOrder later renumbers all orders by position.
            if (valB == 0)
                valB = 99;
            fld.DisplayOrder = valB;

            if (!values.TryGetValue("1300227987\\0245202518229202312415", out val))
                return ConstructErrorMsg(c, "1300227987\\0245202518229202312415");
            fld.DefaultValue = val;

            if (!values.TryGetValue("1300228003\\0163542321112144103261936", out val))
                return ConstructErrorMsg(c, "1300228003\\0163542321112144103261936");
            fld.MaxLength = AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300227991\\03833713111642419293913", out val))
                return ConstructErrorMsg(c, "1300227991\\03833713111642419293913");
            fld.MinLength = AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300227990\\0512213116536363615172931", out val))
                return ConstructErrorMsg(c, "1300227990\\0512213116536363615172931");
            fld.AllowedInput = (AllowedInputType)AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300228000\\014383925817201435242113949", out val))
                return ConstructErrorMsg(c, "1300228000\\014383925817201435242113949");
            fld.AllowedChars = (AllowedCharType)AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300228010\\0134419528213173632261839", out val))
                return ConstructErrorMsg(c, "1300228010\\0134419528213173632261839");
            fld.CharCase = (CharCaseType)AppInfo.StrToByteElseZero(val);

            if (!values.TryGetValue("1300227992\\01405152043294818392124", out val))
                return ConstructErrorMsg(c, "1300227992\\01405152043294818392124");
            fld.LockType = (LockType)AppInfo.StrToByteElseZero(val);

            byte valT;
            // The flags tag is optional. If it is absent or unparsable, fld.Flags keeps whatever
            // value FieldInfo starts with.
            if (values.TryGetValue("1300227956\\031124207334-34222011419-2426333026", out val) &&
                TryByteParse(out valT, val))
            {
                fld.Flags = (FieldFlags)valT;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same shape as ValidateStandardUnvldExcep but with its own fixed text; val is the missing
        /// field tag.
        /// </summary>
        private static string ConstructErrorMsg(AppInfo c, string val)
        {
            return "App: " + c.FriendlyName + "1300227903\\02191622232017211734535482630225" + val + "1300227893\\01744481154333264220";
        }

        /// <summary>
        /// These are the Lookup file information entries in the App Network XML Node
        /// </summary>
        private static void FillLookupsFromXmlNodes(AppInfo c, List<XmlNode> nodes)
        {
            // A null or empty list leaves LookupFiles as it was. Otherwise the list is cleared,
            // and the loop breaks after one pass, so only the first node becomes a LookupFileEx
            // and LookupFiles ends with exactly one entry.
            if (nodes == null || nodes.Count == 0) return;

            c.LookupFiles.Clear();

            LookupFileEx lu;
            foreach (XmlNode node in nodes)
            {
                lu = new LookupFileEx();
                lu.Init(node);
                c.LookupFiles.Add(lu);
                break;
            }
        }

        /// <summary>
        /// Returns true with the parsed byte, or false with val set to 0 for null, empty, negative,
        /// over-255 or non-numeric text. For example, '12' gives 12 and true, and '256' gives 0 and
        /// false. The out parameter comes first, unlike the usual TryParse order.
        /// </summary>
        public static bool TryByteParse(out byte val, string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    val = byte.Parse(str);
                    return true;
                }
                catch { }
            }

            val = 0;
            return false;
        }

        /// <summary>
        /// Catch all the additional options for Lookup Apps(so we are sure we only have
        /// valid Lookup App info)
        /// </summary>
        private static string ValidateLookupsForStandardApp(AppInfo c)
        {
            // If this is not a lookup app all the Lookup fields would never be used
            // and can be ignored, that is why this is here, so I don't return an error
            if (c.LookupFiles.Count == 0) return string.Empty;
            // When lookups are present, exactly one file is allowed.
            if (c.LookupFiles.Count > 1) return "1300228153\\04845230235394217183238251792";

            foreach (LookupFileEx lu in c.LookupFiles)
            {
                // Both file names must be non-blank, so names made only of whitespace fail too.
                if (lu.OrigFileName == null || lu.OrigFileName.Trim() == string.Empty ||
                  lu.RealFileName == null || lu.RealFileName.Trim() == string.Empty)
                {
                    return "1300227958\\01861732049181524208";
                }

                // An empty delimiter is rejected only for the Unknown and Excel lookup types;
                // other types pass with it.
                if (lu.Delimiter == string.Empty)
                {
                    if (lu.Type == LookupType.Unknown)
                    {
                        return "1300227956\\0230372341413131532828136134557" + lu.OrigFileName + "1300227789\\090212014122313432325825185501238";
                    }
                    else if (lu.Type == LookupType.Excel)
                    {
                        return "1300227957\\06344274201203933102923210106408" + lu.OrigFileName + "1300227893\\01955352231151480148433214283";
                    }
                }
            }
            // At most one field may take its default from a lookup match, and zero is allowed.
            // This step runs only when a lookup file exists, because the method returns earlier
            // otherwise.
            var lookups = c.Fields.Where(f => f.DefaultValType == DefaultValType.LookupMatch);
            var count = lookups.Count();

            if (count > 1)
                return "1300227955\\0188222237213492325143171482751426551230";

            return string.Empty;
        }
    }

}

namespace VALBERIO.Model
{
    /// <summary>
    /// Holds one app's settings, colours, fields and lookup files. Most setters compare with the
    /// stored value and call OnModified only on a change; Fields, AppOrder, AppType, AppName and
    /// FriendlyName2 are assigned without that check.
    /// </summary>
    public class AppInfo
    {
        // States
        private bool _AppLockDataFile;
        private DataFileType _FileType;
        private bool _DataAppend;
        private bool _ColRemove;

        // Fields
        private AppType appType;
        /// <summary>
        /// (Optional) Used to control the order the Sidebar Buttons Display Order
        /// </summary>
        public byte AppOrder;
        /// <summary>
        /// Custom Name the App Uses Internally to Save
        /// </summary>
        protected string appName = string.Empty;
        /// <summary>
        /// The Default Friendly Name for the app
        /// </summary>
        protected string friendlyName = string.Empty;
        private string driver = string.Empty;
        private object _Params = string.Empty;
        private Color _RGBMain = Color.Empty;
        private Color _RGBSecond = Color.Empty;
        private Color _RGBSelect = Color.Empty;
        private string PathFormat = string.Empty;
        private List<LookupFileEx> _LookupFiles = new List<LookupFileEx>();
        private string defDataFileName = string.Empty;
        /// <summary>
        /// The constructor sets this to an empty list, but the Fields setter accepts null, which
        /// GetSortedCaptureFields and SortFieldsByDisplayOrder check for.
        /// </summary>
        private List<FieldInfo> _Fields;
        private AppFlags _Flags;

        public AppInfo()
        {
            Fields = new List<FieldInfo>();
        }

        public static Color DefaultRGBMain
        {
            get { return Color.FromArgb(0, 64, 128); }
        }

        public static Color DefaultRGBSelect
        {
            get { return Color.FromArgb(100, 100, 100); }
        }

        public string AppName
        {
            get { return this.appName; }
            set { appName = value; }
        }

        public string FriendlyName
        {
            get { return friendlyName; }
        }

        /// <summary>
        /// FriendlyName2 is the write-only counterpart of the read-only FriendlyName, and both use
        /// friendlyName. Unlike SetFriendlyAndAppName, it leaves appName alone and calls no
        /// OnModified.
        /// </summary>
        public string FriendlyName2
        {
            set { friendlyName = value; }
        }

        public string Driver
        {
            get { return driver; }
            set
            {
                if (driver != value)
                {
                    this.driver = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public virtual object Params
        {
            get { return _Params; }
            set
            {
                // Params is object-typed, so != here compares references: two equal strings held
                // in different instances count as a change.
                if (_Params != value)
                {
                    _Params = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public virtual bool ParamsEqual(AppInfo appInfo)
        {
            return true;
        }

        public Color RGBMain
        {
            // Color.Empty stands for unset, so the getter substitutes DefaultRGBMain, rgb 0, 64,
            // 128. Setting Color.Empty again brings that default back.
            get { return _RGBMain.IsEmpty ? DefaultRGBMain : _RGBMain; }
            set
            {
                if (_RGBMain != value)
                {
                    _RGBMain = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public Color RGBSecond
        {
            get
            {
                // When the field is unset, the getter copies the current RGBMain into it, which
                // fixes the secondary colour at that moment so later RGBMain changes no longer
                // affect it. The copy bypasses the setter and calls no OnModified.
                if (_RGBSecond.IsEmpty)
                    _RGBSecond = RGBMain;
                return _RGBSecond;
            }
            set
            {
                if (_RGBSecond != value)
                {
                    _RGBSecond = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public Color RGBSelect
        {
            // An unset select colour falls back to rgb 100, 100, 100.
            get { return _RGBSelect.IsEmpty ? DefaultRGBSelect : _RGBSelect; }
            set
            {
                if (_RGBSelect != value)
                {
                    _RGBSelect = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public bool LockDataFile
        {
            get { return _AppLockDataFile; }
            set
            {
                if (_AppLockDataFile != value)
                {
                    this._AppLockDataFile = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string SavePath
        {
            get { return PathFormat; }
            set
            {
                if (PathFormat != value)
                {
                    this.PathFormat = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public DataFileType FileType
        {
            get { return _FileType; }
            set
            {
                if (_FileType != value)
                {
                    _FileType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public bool DataAppend
        {
            get { return _DataAppend; }
            set
            {
                if (_DataAppend != value)
                {
                    _DataAppend = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public bool ColRemove
        {
            get { return _ColRemove; }
            set
            {
                if (_ColRemove != value)
                {
                    _ColRemove = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public List<LookupFileEx> LookupFiles
        {
            get { return _LookupFiles; }
        }

        public string DataFileName
        {
            get { return defDataFileName; }
            set
            {
                if (defDataFileName != value)
                {
                    defDataFileName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public bool NoDataFileName
        {
            // True for null, empty, or names starting with '*'; for example, '*temp' counts as no
            // name and 'temp' does not.
            get { return string.IsNullOrEmpty(DataFileName) || DataFileName[0] == '*'; }
        }

        public List<FieldInfo> Fields
        {
            get { return _Fields; }
            set { _Fields = value; }
        }

        public AppFlags Flags
        {
            get { return _Flags; }
            set
            {
                if (_Flags != value)
                {
                    _Flags = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public bool Has(AppFlags flag)
        {
            // True when every bit of flag is set in _Flags, so Has with a zero flag is always
            // true.
            return (_Flags & flag) == flag;
        }

        /// <summary>
        /// The type as stored, Unknown included.
        /// </summary>
        internal AppType RawAppType
        {
            get { return appType; }
        }

        public AppType AppType
        {
            // Unknown is reported as Standard. Code that checks for Unknown must read
            // RawAppType, because this getter never returns Unknown.
            get { return appType == AppType.Unknown ? AppType.Standard : appType; }
            set { appType = value; }
        }

        public bool HasValidCaptureFields
        {
            get { return Fields.Where(c => c.CaptureName != string.Empty).Count() > 0; }
        }

        //////////////////////////////////////////////////////////////////////////
        /// METHODS
        //////////////////////////////////////////////////////////////////////////

        public void SetFriendlyAndAppName(string name)
        {
            // Nothing happens when the name is unchanged. Otherwise the friendly name is stored as
            // given, and the system name becomes the same text, or GetSafeFileString's version of
            // it when GetIllegalFileChar finds a character not allowed in file names.
            if (this.friendlyName != name)
            {
                this.friendlyName = name;

                if (DbSafe.GetIllegalFileChar(name) != 0)
                    this.appName = DbSafe.GetSafeFileString(name);
                else
                    this.appName = name;

                OnModified(EventArgs.Empty);
            }
        }

        public bool Is(AppType type)
        {
            // This compares against the mapped AppType, so Is(AppType.Standard) is true for a raw
            // Unknown and Is(AppType.Unknown) is never true.
            return this.AppType == type;
        }

        public static byte StrToByteElseZero(string str)
        {
            // Any parse failure yields 0: null, empty, '-1', '256' and '1a' all return 0, so
            // callers cannot tell a real 0 from bad input.
            try
            {
                return byte.Parse(str);
            }
            catch { }
            return 0;
        }

        public static int StrToIntElseZero(string str)
        {
            if (str != null)
            {
                int length = str.Length;

                // Every character must be a digit, so a sign or surrounding spaces make the result
                // 0; '-5' and ' 5' both give 0. An empty string passes the loop but fails
                // TryParse, and digit strings too large for int, such as '99999999999', also give
                // 0.
                for (int i = 0; i < length; i++)
                {
                    if (!char.IsDigit(str[i]))
                        return 0;
                }

                int value;
                return int.TryParse(str, out value) ? value : 0;
            }

            return 0;
        }

        internal static Color StrToColorElseDefault(string str, Color defaultColor)
        {
            int red;
            int green;
            int blue;
            string[] strs;

            try
            {
                // The text must be exactly three comma-separated integers, with spaces allowed
                // around each. '0, 64, 128' gives that colour, while '0,64' gives defaultColor,
                // and so does null, because its Split throws and the exception is caught.
                strs = str.Split(',');

                if (strs.Length != 3) return defaultColor;

                red = int.Parse(strs[0].Trim());
                green = int.Parse(strs[1].Trim());
                blue = int.Parse(strs[2].Trim());
            }
            catch { return defaultColor; }

            return Color.FromArgb(red, green, blue);
        }

        //////////////////////////////////////////////////////////////////////////
        /// PROTECTED - Functions
        //////////////////////////////////////////////////////////////////////////

        protected void OnModified(EventArgs e)
        {
        }

        public FieldInfo[] GetSortedCaptureFields()
        {
            // Returns null when Fields is null. Otherwise it returns a new array of the fields
            // with non-empty capture names, ordered by CaptureOrder, with ties keeping list order.
            if (Fields == null) return null;

            return Fields.Where(c => c.CaptureName != string.Empty).OrderBy(c => c.CaptureOrder).ToArray();
        }
    }
}
