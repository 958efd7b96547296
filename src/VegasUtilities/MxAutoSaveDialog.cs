/*
 * Dialog for editing automatic backup settings. The constructor fills each control from the host's
 * stored preferences, then applies skin colours, then sets localized text, which includes scanning
 * the backup folders for the newest backup of the active project. Nothing is written back until OK
 * calls SetPreferencesInApp, so Cancel or closing the window discards every edit. Ticking either
 * real-time option asks the user to confirm and clears the options that conflict with it. The
 * clear buttons also ask for confirmation before they purge backup files. BooleanInverter is a
 * one-way value converter that negates a bool.
 */
using CalsaVel.MediaSoftware.Skins;
using CalsaVel.Vegas;
using CalsaVel.Vegas.VegasUtilities;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VegasUtilities
{
    public partial class MxAutoSaveDialog : Window
    {
        /// <summary>
        /// Host object used to read and write every preference and passed on to the child dialogs;
        /// it is set before any other constructor step runs.
        /// </summary>
        private Vegas m_Vegas;

        /// <summary>
        /// The order matters: InitializeComponent creates the named controls the later steps fill,
        /// and m_Vegas must be assigned before SetupControlsWithCurrentValues reads preferences
        /// through it.
        /// </summary>
        public MxAutoSaveDialog(Vegas vegas)
        {
            m_Vegas = vegas;
            InitializeComponent();
            // Setting IsChecked here can raise the real-time Checked handlers, but they test
            // IsLoaded, so no warning appears while the dialog is still being built.
            SetupControlsWithCurrentValues();
            SetupSkins();
            SetupStrings();
        }

        #region UI Items
        #region Strings
        /// <summary>
        /// Every label goes through LRZ, which adds the VegasUtilities prefix to the key before
        /// looking it up.
        /// </summary>
        private void SetupStrings()
        {
            this.Title = LRZ("VEGASBackupUtility");
            m_useAdvancedBackup.Content = LRZ("UseAdvancedBackup");
            m_restoreButton.Content = LRZ("Button.Restore"); //"&Restore Backups...";
            m_BackupIntervalLabel1.Content = LRZ("Backupinterval"); //"Backup interval:";
            m_BackupIntervalLabel2.Content = LRZ("Backupinterval"); //"Backup interval:";
            m_minutesLabel.Content = LRZ("Minutes"); //"minutes";
            m_hoursLabel.Content = LRZ("Hours"); //"hours";
            m_backLimitLabel1.Content = LRZ("DailyBackupLimit"); //"Daily backup limit:";
            m_backLimitLabel2.Content = LRZ("RealTimeBackupLimit"); //"Real-Time backup limit:";
            m_SaveLocationLabel.Content = LRZ("SaveLocation");//"Save Backups To:";
            m_useTempDirectory.Content = LRZ("UseVEGASTemporaryfilesfolder"); //"Use VEGAS's temporary files folder:";
            m_browseButton.Content = LRZ("Browse"); //"Browse...";
            m_clearBackupsButton.Content = LRZ("Clearallbackups"); //"Clear all backups...";
            m_clearProjectButton.Content = LRZ("AutoSave.ClearProjBackups");//Clear all "+project name+" backups...";
            m_okButton.Content = LRZ("Button.ok");//"OK";
            m_cancelButton.Content = LRZ("Button.cancel");//"Cancel";
            m_lastBackupLabel.Content = LRZ("AutoSave.LastBackupLabel");//"Last Backup: ";
            // Unlike the other labels, this one is computed by reading the backup folders on disk,
            // so opening the dialog costs a directory scan.
            m_lastBackupTime.Content = GetLastBackupForCurrentProject(); //Last backup for this project...

            m_useAdvancedBackup.ToolTip = LRZ("AutoSave.AdvancedBackupTooltip");//"Advanced Backup is automatically disabled when you have real-time backups and real-time save enabled simultaneously.";
            m_restoreButton.ToolTip = LRZ("AutoSave.RestoreButtonTooltip");//"Open the VEGAS restore tool to restore your backups.";

            m_realTimeAutoSave.Content = LRZ("AutoSave.RealTimeSave"); //"Real-Time Save (every time a change is made).";
            m_useProjDirectory.Content = LRZ("AutoSave.UseProjDir");//"Save directly to the current project directory.";
            m_customDirectory.Content = LRZ("AutoSave.CustomDir");//"Save directly to the following directory:";
            m_BackupMaxLabel1.Content = LRZ("AutoSave.Max");//"max";
            m_BackupMaxLabel2.Content = LRZ("AutoSave.Max");//"max";
        }
        #endregion
        #region Controls
        /// <summary>
        /// Copies the stored preferences into the controls one to one; SetPreferencesInApp writes
        /// the same preferences back.
        /// </summary>
        private void SetupControlsWithCurrentValues()
        {
            m_useAdvancedBackup.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionEnableRealTimeBackups);
            m_minuteBackupsButton.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionMinorBackupEnabled);
            m_hourBackupsButton.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionMajorBackupEnabled);
            m_dailyBackupsButton.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionCriticalBackupEnabled);
            m_realTimeBackupsButton.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionRealTimeBackupsEnabled);

            m_minorSpinner.NumValue = m_Vegas.GetPreferenceInt32Setting(Int32Preference.OptionMinorBackupInterval);
            m_majorSpinner.NumValue = m_Vegas.GetPreferenceInt32Setting(Int32Preference.OptionMajorBackupInterval);

            m_DailyMaxSpinner.NumValue = m_Vegas.GetPreferenceInt32Setting(Int32Preference.OptionCriticalBackupLimit);
            m_RTMaxSpinner.NumValue = m_Vegas.GetPreferenceInt32Setting(Int32Preference.OptionRealTimeBackupLimit);

            // The custom path is loaded even when another save location is selected, so the text
            // box still shows the stored path if the user switches to the custom option.
            m_saveDirectory.Text = m_Vegas.GetPreferenceString(PreferenceString.CustomBackupPath);

            // Exactly one save-location option is ticked: the temp-folder flag wins over the
            // project-directory flag, and the custom directory is chosen only when neither flag is
            // set.
            if (m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionUseVegasTempFolderForBackup))
            {
                m_useTempDirectory.IsChecked = true;
            }
            else if (m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionCustomSaveSameAsCurrentProject))
            {
                m_useProjDirectory.IsChecked = true;
            }
            else
            {
                m_customDirectory.IsChecked = true;
            }

            m_realTimeAutoSave.IsChecked = m_Vegas.GetPreferenceFlag(PreferenceFlag.OptionRealTimeBackupEnabled);
        }
        #endregion

        #region Colors
        /// <summary>
        /// Copies the alpha, red, green and blue channels unchanged from a System.Drawing colour
        /// into a WPF colour.
        /// </summary>
        private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        /// <summary>
        /// These brushes are plain properties set once in SetupSkins; assigning them later does not
        /// notify anything or repaint controls already set from them.
        /// </summary>
        public System.Windows.Media.Brush NormalColor { get; set; }
        public System.Windows.Media.Brush HoverColor { get; set; }
        public System.Windows.Media.Brush PressColor { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush SelectedColor { get; set; }
        public System.Windows.Media.Brush HighlightTextColor { get; set; }
        public System.Windows.Media.Brush GrayTextColor { get; set; }
        public System.Windows.Media.Brush BorderLineColor { get; set; }
        public System.Windows.Media.Brush BackgroundColor { get; set; }

        /// <summary>
        /// Go by the assignments and not by the property names: the window and the first and third
        /// panels use HoverColor, and BorderLineColor is built from the skin's Background colour.
        /// </summary>
        private void SetupSkins()
        {
            BackgroundColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlLightLight));
            NormalColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlLight));
            HoverColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlDark));
            PressColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlDarkDark));
            TextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.WindowText));
            SelectedColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.Highlight));
            HighlightTextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.HighlightText));
            GrayTextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.GrayText));
            BorderLineColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.Background));

            this.Background = HoverColor;
            m_firstPanel.Background = m_thirdPanel.Background = HoverColor;
            m_firstLine.Fill = m_thirdLine.Fill = HoverColor;

            m_secondPanel.Background = m_forthPanel.Background = BackgroundColor;

            m_secondLine.Fill = m_forthLine.Fill = BorderLineColor;

            m_saveDirectory.Background = NormalColor;
            m_saveDirectory.Foreground = TextColor;
            m_saveDirectory.BorderBrush = GrayTextColor;
        }
        #endregion
        #endregion

        #region Event Handling
        ////////////////////////////////////////////////////////////////////////////////////
        #region OK and Cancel
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Preferences are saved before the window closes.
            SetPreferencesInApp();
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The description text depends on forProject, and the result is whatever the information
        /// dialog left in m_result once it closed.
        /// </summary>
        private bool AreYouSure(bool forProject)
        {
            InformationDialog dlg = new InformationDialog(m_Vegas, false, true, true);
            dlg.m_dlgArgs.Title = LRZ("AutoSave.Warning"); //"Warning";
            dlg.m_dlgArgs.Description = forProject ? LRZ("AutoSave.AreYouSureProject") : LRZ("AutoSave.AreYouSure"); //This command will delete all backup files. Are you certain you wish to continue?
            dlg.SetupDialogStrings();
            dlg.ShowDialog();
            return dlg.m_result;
        }

        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (AreYouSure(false))
            {
                // The argument matches the confirmation that was shown: false here for every
                // backup, true in ClearProject_Click for the current project only.
                Vegas.COM.PurgeAllAutoSaveFiles(false);
            }
        }

        private void ClearProject_Click(object sender, RoutedEventArgs e)
        {
            if (AreYouSure(true))
            {
                Vegas.COM.PurgeAllAutoSaveFiles(true);
            }
        }
        #endregion
        #region Restore/Preferences
        /// <summary>
        /// The nullable result is compared with true, so this dialog closes only when the restore
        /// dialog reports true; false or null leaves it open.
        /// </summary>
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            ProjectRestore restore = new ProjectRestore(m_Vegas);
            bool? b = restore.ShowDialog();
            if (b == true)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Both save-location flags are written from their own options, so at most one of them ends
        /// up set.
        /// </summary>
        private void SetPreferencesInApp()
        {
            m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionUseVegasTempFolderForBackup, m_useTempDirectory.IsChecked == true);
            m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionCustomSaveSameAsCurrentProject, m_useProjDirectory.IsChecked == true);
            // The custom path is stored only when the custom option is ticked, so any other choice
            // keeps the previously stored path.
            if (m_customDirectory.IsChecked == true)
            {
                string s = m_saveDirectory.Text;
                // A trailing backslash is added when missing: "D:\Backups" is stored as
                // "D:\Backups\", while an input that already ends in a backslash is stored
                // unchanged.
                if (!s.EndsWith("\\"))
                    s += "\\";
                m_Vegas.SetPreferenceString(PreferenceString.CustomBackupPath, s);
            }

            m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionRealTimeBackupEnabled, m_realTimeAutoSave.IsChecked == true);
            // When advanced backup is off, only its master flag is cleared; the per-kind flags,
            // intervals and limits keep their earlier stored values.
            if (m_useAdvancedBackup.IsChecked == true)
            {
                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionEnableRealTimeBackups, true);

                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionMinorBackupEnabled, m_minuteBackupsButton.IsChecked == true);
                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionMajorBackupEnabled, m_hourBackupsButton.IsChecked == true);
                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionCriticalBackupEnabled, m_dailyBackupsButton.IsChecked == true);
                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionRealTimeBackupsEnabled, m_realTimeBackupsButton.IsChecked == true);

                m_Vegas.SetPreferenceInt32Setting(Int32Preference.OptionMinorBackupInterval, m_minorSpinner.NumValue);
                m_Vegas.SetPreferenceInt32Setting(Int32Preference.OptionMajorBackupInterval, m_majorSpinner.NumValue);

                m_Vegas.SetPreferenceInt32Setting(Int32Preference.OptionCriticalBackupLimit, m_DailyMaxSpinner.NumValue);
                m_Vegas.SetPreferenceInt32Setting(Int32Preference.OptionRealTimeBackupLimit, m_RTMaxSpinner.NumValue);
            }
            else
            {
                m_Vegas.SetPreferenceFlag(PreferenceFlag.OptionEnableRealTimeBackups, false);
            }
        }

        /// <summary>
        /// The folder browser opens at the path currently typed in the box, and the box changes
        /// only when the user confirms with OK.
        /// </summary>
        private void m_browseButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderBrowser.SelectedPath = m_saveDirectory.Text;
                System.Windows.Forms.DialogResult res = folderBrowser.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    m_saveDirectory.Text = folderBrowser.SelectedPath;
                }
            }
        }
        #endregion
        ////////////////////////////////////////////////////////////////////////////////////
        #endregion
        #region Warning last backup
        public static string LRZ(string id) { return Vegas.LRZ(String.Format("VegasUtilities.{0}", id)); }

        /// <summary>
        /// Returns the temporary-files path when the temp-folder flag is set, and otherwise the
        /// stored custom path; the project-directory option does not affect the result.
        /// </summary>
        internal static string GetAutoSaveDirectory(Vegas vegas)
        {
            string backupDir = vegas.GetPreferenceString(PreferenceString.CustomBackupPath);
            if (vegas.GetPreferenceFlag(PreferenceFlag.OptionUseVegasTempFolderForBackup))
            {
                backupDir = vegas.GetPreferenceString(PreferenceString.TempPath);
            }
            return backupDir;
        }

        /// <summary>
        /// Returns the newest creation time among matching backups, formatted by DateTime.ToString
        /// with the current culture, or the localized "None" text when nothing matches.
        /// </summary>
        private string GetLastBackupForCurrentProject()
        {
            string timeString = LRZ("AutoSave.None");
            // A zero tick count means no matching backup has been found yet; the checks below and
            // the final test rely on this.
            DateTime creation = new DateTime(0);
            string autoSaveDir = GetAutoSaveDirectory(m_Vegas);
            // Each backup kind lives in its own subfolder of the backup directory; any subfolder
            // that does not exist is skipped.
            string[] backupStrings = { "MinorBackups", "MajorBackups", "CriticalBackups", "RealTimeBackups" };
            string minor = LRZ("AutoSave.MinorBackup");
            string major = LRZ("AutoSave.MajorBackup");
            string critical = LRZ("AutoSave.CriticalBackup");
            string rt = LRZ("AutoSave.RealTimeBackup");
            for (int i = 0; i < backupStrings.Length; i++)
            {
                if (Directory.Exists(autoSaveDir + "\\" + backupStrings[i]))
                {
                    string[] files = Directory.GetFiles(autoSaveDir + "\\" + backupStrings[i]);
                    foreach (string file in files)
                    {
                        FileInfo fi = new FileInfo(file);
                        string ext = Path.GetExtension(file);
                        // Only periods in the base name are counted, so the extension's own period
                        // is not included.
                        int periodCount = Path.GetFileNameWithoutExtension(file).Count(x => x == '.');

                        // A backup file needs a .veg extension and at least one period in its base
                        // name: "MyEdit.0012.veg" passes with one period, while "MyEdit.veg" has
                        // none and is skipped.
                        if (ext == ".veg" && 0 < periodCount)
                        {
                            string projName = Path.GetFileNameWithoutExtension(file);
                            // Everything from the last period on is removed: "MyEdit.0012" becomes
                            // "MyEdit", and "A.B.3" becomes "A.B".
                            projName = projName.Substring(0, projName.LastIndexOf('.'));
                            // This is an ordinal, case-sensitive comparison with the active
                            // project's file name without its extension, so "MyEdit" matches a
                            // project saved as "...\MyEdit.veg".
                            if (projName == Path.GetFileNameWithoutExtension(Project.ActiveProject.FilePath))
                            {
                                // The first match is taken as it is, and every later match
                                // replaces it only when it was created later, so the loop keeps
                                // the maximum.
                                if (creation.Ticks == 0)
                                    creation = fi.CreationTime;
                                else if (fi.CreationTime > creation)
                                    creation = fi.CreationTime;
                            }
                        }
                    }
                }
            }
            if (creation.Ticks != 0)
                timeString = creation.ToString();
            return timeString;
        }
        #endregion
        #region Realtime Warning
        /// <summary>
        /// Returns true only when the user accepts the real-time warning, as reported by the
        /// dialog's m_result.
        /// </summary>
        private bool DoWarning()
        {
            InformationDialog dlg = new InformationDialog(m_Vegas, false, true, false);
            dlg.m_dlgArgs.Title = LRZ("AutoSave.RealTimeWarningTitle"); //"Warning";
            dlg.m_dlgArgs.Description = LRZ("AutoSave.RealTimeWarningDesc");
            dlg.SetupDialogStrings();
            dlg.ShowDialog();
            return dlg.m_result;
        }

        /// <summary>
        /// Accepting makes real-time backups exclusive by unticking the minute, hourly and daily
        /// kinds, and declining unticks the real-time option itself. The IsLoaded check skips the
        /// prompt while the constructor fills the controls.
        /// </summary>
        private void m_realTimeBackupsButton_Checked(object sender, RoutedEventArgs e)
        {
            if (m_realTimeBackupsButton.IsChecked == true && this.IsLoaded)
            {
                if (!DoWarning())
                {
                    m_realTimeBackupsButton.IsChecked = false;
                }
                else
                {
                    m_minuteBackupsButton.IsChecked = false;
                    m_hourBackupsButton.IsChecked = false;
                    m_dailyBackupsButton.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Accepting real-time save unticks real-time backups, so the two real-time options are
        /// never both ticked through this handler.
        /// </summary>
        private void m_realTimeAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            if (m_realTimeAutoSave.IsChecked == true && this.IsLoaded)
            {
                if (!DoWarning())
                {
                    m_realTimeAutoSave.IsChecked = false;
                }
                else
                {
                    m_realTimeBackupsButton.IsChecked = false;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// A one-way converter: Convert casts its input to bool, so a null or non-bool value throws,
    /// and ConvertBack always throws, so it only suits bindings that never write back.
    /// </summary>
    public class BooleanInverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
