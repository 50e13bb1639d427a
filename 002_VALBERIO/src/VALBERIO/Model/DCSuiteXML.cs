using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using VALBERIO.Dashboard;
using FieldInfo_ = System.Reflection.FieldInfo;

namespace VALBERIO.Model
{
    /// <summary>
    /// The suite file beside the exe: the suite's settings, the settings-screen buttons and the apps
    /// with their fields and lookup files. Each element's attributes are the members of the same name.
    /// </summary>
    public class DCSuiteXML
    {
        public const string FileName = "DCSuite.xml";

        public SuiteInfo SuiteInfo = new SuiteInfo();
        public List<AppInfo> Apps = new List<AppInfo>();

        /// <summary>
        /// Null when the folder holds no readable suite file.
        /// </summary>
        public static DCSuiteXML LoadFromPath(string path)
        {
            string file = Path.Combine(path, FileName);
            if (!File.Exists(file))
                return null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                DCSuiteXML suite = new DCSuiteXML();
                foreach (XmlElement node in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    if (node.Name == "SuiteInfo")
                    {
                        Read(suite.SuiteInfo, node);
                        foreach (XmlElement btn in node.ChildNodes.OfType<XmlElement>())
                            suite.SuiteInfo.Btns.Add((SettingsBtn)Read(new SettingsBtn(btn.GetAttribute("Name")), btn));
                    }
                    else if (node.Name == "App")
                    {
                        AppInfo app = (AppInfo)Read(new AppInfo(), node);
                        app.FriendlyName2 = node.GetAttribute("FriendlyName");
                        // Params is an object (the custom app's own settings, e.g. the QuickBooks company ID).
                        if (node.HasAttribute("Params"))
                            app.Params = node.GetAttribute("Params");
                        foreach (XmlElement child in node.ChildNodes.OfType<XmlElement>())
                        {
                            if (child.Name == "Field")
                                app.Fields.Add((FieldInfo)Read(new FieldInfo(), child));
                            else if (child.Name == "Lookup")
                                app.LookupFiles.Add((LookupFileEx)Read(new LookupFileEx(), child));
                        }
                        suite.Apps.Add(app);
                    }
                }
                return suite;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SaveToPath(string path)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DCSuite");
            doc.AppendChild(root);
            XmlElement info = Write(SuiteInfo, root, "SuiteInfo");
            foreach (SettingsBtn btn in SuiteInfo.Btns)
                Write(btn, info, "SettingsBtn");
            foreach (AppInfo app in Apps)
            {
                XmlElement node = Write(app, root, "App");
                node.SetAttribute("FriendlyName", app.FriendlyName);
                if (app.Params != null)
                    node.SetAttribute("Params", app.Params.ToString());
                foreach (FieldInfo fld in app.Fields)
                    Write(fld, node, "Field");
                foreach (LookupFileEx lu in app.LookupFiles)
                    Write(lu, node, "Lookup");
            }
            doc.Save(Path.Combine(path, FileName));
        }

        /// <summary>
        /// Checks every app and puts them in their AppOrder. Returns null when all are valid, else the
        /// first app's message (the order is then left as it was).
        /// </summary>
        public string SortApps()
        {
            foreach (AppInfo app in Apps)
            {
                string msg = AppInfoHelp.ValidateApp(app);
                if (!string.IsNullOrEmpty(msg))
                    return msg;
            }
            Apps = Apps.OrderBy(a => a.AppOrder).ToList();
            return null;
        }

        // The members that a suite file holds: public fields and read/write properties of a simple type.
        private static IEnumerable<MemberInfo> Members(Type t)
        {
            foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo p = m as PropertyInfo;
                FieldInfo_ f = m as FieldInfo_;
                Type type = p != null ? p.PropertyType : f != null ? f.FieldType : null;
                if (type == null || (p != null && (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0)))
                    continue;
                if (type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(Color))
                    yield return m;
            }
        }

        private static object Read(object o, XmlElement node)
        {
            foreach (MemberInfo m in Members(o.GetType()))
            {
                if (!node.HasAttribute(m.Name))
                    continue;
                PropertyInfo p = m as PropertyInfo;
                Type type = p != null ? p.PropertyType : ((FieldInfo_)m).FieldType;
                object value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(node.GetAttribute(m.Name));
                if (p != null)
                    p.SetValue(o, value, null);
                else
                    ((FieldInfo_)m).SetValue(o, value);
            }
            return o;
        }

        private static XmlElement Write(object o, XmlElement parent, string name)
        {
            XmlElement node = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(node);
            foreach (MemberInfo m in Members(o.GetType()))
            {
                PropertyInfo p = m as PropertyInfo;
                Type type = p != null ? p.PropertyType : ((FieldInfo_)m).FieldType;
                object value = p != null ? p.GetValue(o, null) : ((FieldInfo_)m).GetValue(o);
                if (value != null)
                    node.SetAttribute(m.Name, TypeDescriptor.GetConverter(type).ConvertToInvariantString(value));
            }
            return node;
        }
    }

    /// <summary>
    /// The suite's own settings.
    /// </summary>
    public class SuiteInfo
    {
        public string Splash = string.Empty;
        public string Lang_Obsolete = string.Empty;
        public string SettingsPW = string.Empty;
        public string ServerIP = string.Empty;
        public string ServerPort = string.Empty;
        public List<SettingsBtn> Btns = new List<SettingsBtn>();
    }

    /// <summary>
    /// A button of the settings screen: its name and the program it starts.
    /// </summary>
    public class SettingsBtn
    {
        public string Name;
        public string Link = string.Empty;

        public SettingsBtn(string name)
        {
            Name = name;
        }
    }
}
