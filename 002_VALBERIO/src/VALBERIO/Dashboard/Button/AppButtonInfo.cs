/*
 * Reads an app's header values from a dictionary keyed by tag name into a record used for the
 * app's button. InitFromAppNodeValues checks the values in a fixed order and stops at the first
 * problem, returning its message, or an empty string on success; fields filled before a failure
 * stay set. The keys it reads are the seven GetAppBtnTags lists. AppInfoHelp.CreateFromXMLNode
 * skips six of those when it is handed a button info.
 */
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using VALBERIO.Database2;
using VALBERIO.Model;

namespace VALBERIO.Dashboard.Button
{
    public class AppButtonInfo
    {
        private string _AppSystemName;
        private string _AppFriendlyName;
        private Color _RGBMain;
        private Color _RGBSecond;
        private byte _AppOrder;
        private AppType _AppType;
        private string _Driver;

        public AppButtonInfo()
        {
        }

        public string AppName
        {
            get { return _AppSystemName; }
        }

        public string FriendlyName
        {
            get { return _AppFriendlyName; }
        }

        public Color RGBMain
        {
            get { return _RGBMain; }
        }

        public Color RGBSecond
        {
            get { return _RGBSecond; }
        }

        public byte AppOrder
        {
            get { return _AppOrder; }
            set { _AppOrder = value; }
        }

        public AppType AppType
        {
            get { return _AppType; }
            set { _AppType = value; }
        }

        public string Driver
        {
            get { return _Driver; }
            set { _Driver = value; }
        }

        /// <summary>
        /// Lists the seven keys that InitFromAppNodeValues looks up.
        /// </summary>
        public static string[] GetAppBtnTags()
        {
            return new []
            { 
                "1300228100\\0160365258318242361551232",   // AppSystemName
                "1300228104\\02303932110",                 // AppName
                "1300228256\\0353852203243323372250242168131216538233075171220", // RGBMain
                "1300228253\\0353852201403272352015213270382544153618237200582", // RGBSecond
                "1300228102\\0513362009238242668132225",   // AppOrder
                "1300228106\\034325157197902252",          // AppType
                "1300228151\\03462532202103192385273227322218" // Driver
            };                   
        }

        public string InitFromAppNodeValues(Dictionary<string, string> values)
        {
            string text = string.Empty;

            /////////////////////////////////////////////
            // APP NAME
            if (!values.TryGetValue("1300228104\\02303932110", out text))
                return "1300228122\\037473025203633116856";
            // A missing friendly-name tag and an empty one give different messages. The friendly
            // name is read first because later messages embed it.
            if (text == string.Empty)
                return "1300228063\\02210282226421446381142229018228";
            _AppFriendlyName = text;

            /////////////////////////////////////////////
            // APPSYSTEMNAME 
            if (!values.TryGetValue("1300228100\\0160365258318242361551232", out text))
                return GetAppErrorMessage("1300228100\\0160365258318242361551232");
            // The system name must be non-empty and free of any character GetIllegalFileChar
            // flags; that method returns char.MinValue when it finds none.
            if (text == string.Empty || DbSafe.GetIllegalFileChar(text) != char.MinValue) // no illegal chars
                return "App: " + _AppFriendlyName + "1300228279\\0183624095172830519247";
            _AppSystemName = text;

            /////////////////////////////////////////////
            // MAIN RGB
            if (!values.TryGetValue("1300228256\\0353852203243323372250242168131216538233075171220", out text))
                return GetAppErrorMessage("1300228256\\0353852203243323372250242168131216538233075171220");
            // The main colour tag must be present, but unparsable text only falls back to DimGray.
            // The second colour then falls back to whatever main colour resulted.
            _RGBMain = AppInfo.StrToColorElseDefault(text, Color.DimGray);

            /////////////////////////////////////////////
            // SECOND RGB
            if (!values.TryGetValue("1300228253\\0353852201403272352015213270382544153618237200582", out text))
                return GetAppErrorMessage("1300228253\\0353852201403272352015213270382544153618237200582");
            _RGBSecond = AppInfo.StrToColorElseDefault(text, _RGBMain);

            /////////////////////////////////////////////
            // APP ORDER
            if (!values.TryGetValue("1300228102\\0513362009238242668132225", out text))
                return GetAppErrorMessage("1300228102\\0513362009238242668132225");
            // An order of 0, whether written or produced by a parse failure, becomes 255.
            _AppOrder = AppInfo.StrToByteElseZero(text);
            if (_AppOrder == 0)
                _AppOrder = 255;

            /////////////////////////////////////////////
            // APPTYPE - OPTIONAL
            if(values.TryGetValue("1300228106\\034325157197902252", out text))
                _AppType = (AppType)AppInfo.StrToByteElseZero(text);
            else
                _AppType = AppType.UserMade;

            /////////////////////////////////////////////
            // DLL DRIVER
            if (_AppType == AppType.Custom_DLL && values.TryGetValue("1300228151\\03462532202103192385273227322218", out text))
            {
                // Driver is taken only for Custom DLL apps that have the tag; otherwise it stays
                // as it was.
                Driver = text;
            }

            return string.Empty; // success
        }

        // If a value is missing, report which column it is
        private string GetAppErrorMessage(string col)
        {
            // This relies on _AppFriendlyName, which is already set whenever this runs because the
            // friendly-name check comes first.
            StringBuilder b = new StringBuilder("App: ");
            b.Append(_AppFriendlyName).Append("1300228059\\0841174042643053291").Append(col).Append("1300227969\\054366181217");
            return b.ToString();
        }
    }
}
