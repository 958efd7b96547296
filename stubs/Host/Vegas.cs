// Stand-in for the host application's API (the video editor that loads this plug-in), which can't
// be had here. It holds the host's state as read from an XML state file: preferences by name, app
// names and numbers, the open project with its tracks and events, and the cursor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalsaVel.Vegas
{
    public enum TPreferenceStringType { kPreference_VEGASHUB_ProduktKey, kPreference_VEGASHUB_VegasHubWebURL, kPreference_VEGASHUB_VegasUrlProviderUrl }
    public enum TPreferenceBOOLType { kPreference_VEGASHUB_UseAutoLoginUrl, kPreference_VEGASHUB_UseLogoutUrl, IsHubSharedCacheModeOn }
    public enum PreferenceFlag
    {
        OptionEnableRealTimeBackups, OptionMinorBackupEnabled, OptionMajorBackupEnabled, OptionCriticalBackupEnabled,
        OptionRealTimeBackupsEnabled, OptionRealTimeBackupEnabled, OptionUseVegasTempFolderForBackup, OptionCustomSaveSameAsCurrentProject
    }
    public enum Int32Preference { OptionMinorBackupInterval, OptionMajorBackupInterval, OptionCriticalBackupLimit, OptionRealTimeBackupLimit }
    public enum PreferenceString { CustomBackupPath, TempPath }
    public enum InterfaceType { DarkGray, Gray, Light, White }

    public class Vegas
    {
        private readonly Dictionary<string, string> m_preferences = new Dictionary<string, string>();
        private readonly HashSet<string> m_internalPreferences = new HashSet<string>();
        private readonly XElement m_state;
        private readonly VegasCOM m_com;

        /// <summary>
        /// Loads the host's state from the XML file that the host part names.
        /// </summary>
        public Vegas(string stateFile)
        {
            m_state = XElement.Load(stateFile);
            foreach (XElement pref in m_state.Elements("pref"))
            {
                string name = (string)pref.Attribute("name");
                m_preferences[name] = pref.Value;
                if ((bool?)pref.Attribute("internal") == true)
                    m_internalPreferences.Add(name);
            }
            AppCultureInfo = new CultureInfo((string)m_state.Attribute("culture") ?? "en-US");
            Appgrade.Grade = (string)m_state.Attribute("grade");
            Project = new Project(m_state.Element("project"));
            Project.ActiveProject = Project;
            m_com = new VegasCOM(this);
        }

        public static string LRZ(string id) { return Resources.StringTable.Lookup(id); }

        /// <summary>
        /// The automation object of the host that VegasDomainManager holds.
        /// </summary>
        public static VegasCOM COM { get { return DomainManager.VegasDomainManager.GetVegas().m_com; } }

        public CultureInfo AppCultureInfo { get; }
        public string ShortAppName { get { return (string)m_state.Attribute("shortName"); } }
        public string LongAppName { get { return (string)m_state.Attribute("longName"); } }
        public string AppSerialNumber { get { return (string)m_state.Attribute("serial"); } }
        public int TrialDaysRemaining { get { return (int?)m_state.Attribute("trialDaysRemaining") ?? 0; } }
        /// <summary>
        /// Always true unless a test's own call changes it: nothing in the state file turns it off.
        /// </summary>
        public bool IsTrialMode { get; set; } = true;
        public string OnlineHelpURL { get; private set; }
        public Project Project { get; private set; }
        public Transport Transport { get { return new Transport(Project); } }

        public void GetVersionInfo(out uint major, out uint minor, out uint patch)
        {
            uint[] parts = ((string)m_state.Attribute("version") ?? "0.0.0").Split('.').Select(uint.Parse).ToArray();
            major = parts[0];
            minor = parts[1];
            patch = parts[2];
        }

        public void GetInterfaceType(out InterfaceType interfaceType)
        {
            interfaceType = (InterfaceType)Enum.Parse(typeof(InterfaceType), (string)m_state.Attribute("interfaceType") ?? "DarkGray");
        }

        public double UIScaleFactor() { return (double?)m_state.Attribute("uiScale") ?? 1.0; }

        /// <summary>
        /// A folder for this application under the given special folder, created when missing.
        /// </summary>
        public string GetApplicationDataPath(Environment.SpecialFolder folder)
        {
            string path = Path.Combine(Environment.GetFolderPath(folder), "CalsaVel", ShortAppName);
            Directory.CreateDirectory(path);
            return path;
        }

        public void LogEvent(string message) { Console.Error.WriteLine(message); }
        public void SetOnlineHelpURL(string url) { OnlineHelpURL = url; }

        public bool OpenProject(string path)
        {
            Project = new Project(new XElement("project", new XAttribute("path", path)));
            Project.ActiveProject = Project;
            return true;
        }

        // Preferences, each kept under its enum name (hub settings under "section/key")
        internal string GetPreferenceValue(string name) { return m_preferences.TryGetValue(name, out string value) ? value : ""; }
        internal void SetPreferenceValue(string name, string value) { m_preferences[name] = value; }
        internal IEnumerable<string> PreferenceNames { get { return m_preferences.Keys; } }
        internal bool IsInternalPreference(string name) { return m_internalPreferences.Contains(name); }

        public string GetPreference(TPreferenceStringType pref) { return GetPreferenceValue(pref.ToString()); }
        public bool GetPreference(TPreferenceBOOLType pref) { return GetPreferenceValue(pref.ToString()) == "TRUE"; }
        public void SetPreference(TPreferenceBOOLType pref, bool value) { SetPreferenceValue(pref.ToString(), value ? "TRUE" : "FALSE"); }
        public bool GetPreferenceFlag(PreferenceFlag pref) { return GetPreferenceValue(pref.ToString()) == "TRUE"; }
        public void SetPreferenceFlag(PreferenceFlag pref, bool value) { SetPreferenceValue(pref.ToString(), value ? "TRUE" : "FALSE"); }
        public int GetPreferenceInt32Setting(Int32Preference pref) { return int.TryParse(GetPreferenceValue(pref.ToString()), out int value) ? value : 0; }
        public void SetPreferenceInt32Setting(Int32Preference pref, int value) { SetPreferenceValue(pref.ToString(), value.ToString()); }
        public string GetPreferenceString(PreferenceString pref) { return GetPreferenceValue(pref.ToString()); }
        public void SetPreferenceString(PreferenceString pref, string value) { SetPreferenceValue(pref.ToString(), value); }
    }

    /// <summary>
    /// The product grade of the host, as the state file names it.
    /// </summary>
    public static class Appgrade
    {
        internal static string Grade;
        public static bool IsVegasPro() { return Grade == "Pro"; }
        public static bool IsVMSPE() { return Grade == "MSPE"; }
    }
}
