// Stand-in for the host application's automation object (Vegas.COM) and the preference rows that it
// hands to the internal preferences dialog.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalsaVel.Vegas
{
    public class VegasCOM
    {
        private readonly Vegas m_vegas;
        private PreferenceDialogConfig m_config;

        internal VegasCOM(Vegas vegas) { m_vegas = vegas; }

        /// <summary>
        /// Deletes the .veg backups in the four backup folders of the backup directory; with
        /// projectOnly, only those of the active project.
        /// </summary>
        public void PurgeAllAutoSaveFiles(bool projectOnly)
        {
            string backupDir = m_vegas.GetPreferenceFlag(PreferenceFlag.OptionUseVegasTempFolderForBackup)
                ? m_vegas.GetPreferenceString(PreferenceString.TempPath)
                : m_vegas.GetPreferenceString(PreferenceString.CustomBackupPath);
            string projectName = Path.GetFileNameWithoutExtension(Project.ActiveProject.FilePath);
            foreach (string folder in new[] { "MinorBackups", "MajorBackups", "CriticalBackups", "RealTimeBackups" })
            {
                string dir = Path.Combine(backupDir, folder);
                if (!Directory.Exists(dir))
                    continue;
                foreach (string file in Directory.GetFiles(dir, "*.veg"))
                {
                    if (!projectOnly || Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(file)) == projectName)
                        File.Delete(file);
                }
            }
        }

        public void GetPrefDialogConfig(out IPreferenceDialogConfig config)
        {
            m_config = new PreferenceDialogConfig(m_vegas.PreferenceNames.Select(name => new PreferenceEntry
            {
                Name = name,
                Value = m_vegas.GetPreferenceValue(name),
                IsInternal = m_vegas.IsInternalPreference(name),
                Visible = m_vegas.IsInternalPreference(name)
            }).ToList());
            config = m_config;
        }

        /// <summary>
        /// Writes the values of the rows last handed out back into the host's preferences.
        /// </summary>
        public void ApplyPreferences()
        {
            foreach (PreferenceEntry entry in m_config.GetItems())
                m_vegas.SetPreferenceValue(entry.Name, entry.Value);
        }
    }

    public interface IPreferenceDialogConfig
    {
        List<PreferenceEntry> GetItems();
        bool CancelDlg { get; set; }
    }

    public class PreferenceDialogConfig : IPreferenceDialogConfig
    {
        private readonly List<PreferenceEntry> m_items;
        internal PreferenceDialogConfig(List<PreferenceEntry> items) { m_items = items; }
        public List<PreferenceEntry> GetItems() { return m_items; }
        public bool CancelDlg { get; set; }
    }

    public class PreferenceEntry
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsInternal { get; set; }
        public bool Visible { get; set; }
    }
}
