/*
 * Lists the project backups found in four subfolders of the host's auto-save directory and opens
 * the one the user picks. The constructor runs its steps in order: the named controls are created,
 * skin brushes and localized texts are applied to them, then LoadBackups scans the folders, turns
 * each matching .veg file into a ProjectRestoreItem, sorts the list newest first with
 * ProjectRestoreItemComparer and binds it. The restore button hands the selected item's path to
 * the host and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalsaVel.Vegas;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using VegasUtilities;

namespace CalsaVel.Vegas
{
    public class ProjectRestoreItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Time { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Creation time of the backup file; the comparer sorts on this, while Time holds its text
        /// for display.
        /// </summary>
        public DateTime dateTime { get; set; }

    }
    public class ProjectRestoreItemComparer : IComparer<ProjectRestoreItem>
    {


        /// <summary>
        /// Orders later times first: a created at 10:05 and b at 10:00 give -1, so a is listed
        /// above b; equal times give 0.
        /// </summary>
        public int Compare(ProjectRestoreItem a, ProjectRestoreItem b)
        {
            // sort by datetime
            if (a.dateTime == b.dateTime)
            {
                return 0;
            }
            else if (a.dateTime > b.dateTime)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Lists the backups that the backup settings dialog counts, newest first, and opens the one
    /// chosen in the host.
    /// </summary>
    public partial class ProjectRestore : Window
    {
        private Vegas m_Vegas;
        private List<ProjectRestoreItem> m_items = new List<ProjectRestoreItem>();

        public ProjectRestore(Vegas vegas)
        {
            m_Vegas = vegas;
            // Must run before SetupSkins and SetupStrings, which set properties on the named
            // controls it creates.
            InitializeComponent();
            SetupSkins();
            SetupStrings();
            LoadBackups();
        }

        public static string LRZ(string id) { return Vegas.LRZ(String.Format("VegasUtilities.{0}", id)); }

        private void SetupStrings()
        {
            Title = LRZ("ProjectRestore.Title");
            m_nameColumn.Header = LRZ("ProjectRestore.Name");
            m_typeColumn.Header = LRZ("ProjectRestore.Type");
            m_timeColumn.Header = LRZ("ProjectRestore.Time");
            m_restoreButton.Content = LRZ("Button.Restore");
            m_cancelButton.Content = LRZ("Button.cancel");
        }

        private void LoadBackups()
        {
            string autoSaveDir = MxAutoSaveDialog.GetAutoSaveDirectory(m_Vegas);
            // Both arrays are read with the same index, so a folder name and its label must stay
            // at the same position.
            string[] backupStrings = { "MinorBackups", "MajorBackups", "CriticalBackups", "RealTimeBackups" };
            string[] labels = { LRZ("AutoSave.MinorBackup"), LRZ("AutoSave.MajorBackup"), LRZ("AutoSave.CriticalBackup"), LRZ("AutoSave.RealTimeBackup") };
            for (int i = 0; i < backupStrings.Length; i++)
            {
                string folder = System.IO.Path.Combine(autoSaveDir, backupStrings[i]);
                // A backup kind with no folder yet is skipped rather than raising an error.
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder))
                {
                    // Named as GetLastBackupForCurrentProject names them: "MyEdit.3.veg" is a
                    // backup of "MyEdit", and a name without the dotted part is no backup.
                    string name = System.IO.Path.GetFileNameWithoutExtension(file);
                    if (System.IO.Path.GetExtension(file) != ".veg" || name.IndexOf('.') < 0)
                        continue;
                    DateTime created = File.GetCreationTime(file);
                    // Name keeps what comes before the last dot, so "My.Edit.3" lists as
                    // "My.Edit".
                    m_items.Add(new ProjectRestoreItem { Name = name.Substring(0, name.LastIndexOf('.')), Type = labels[i],
                                                         Time = created.ToString(), Path = file, dateTime = created });
                }
            }
            // Sorted once before binding; nothing here refreshes the list afterwards.
            m_items.Sort(new ProjectRestoreItemComparer());
            m_list.ItemsSource = m_items;
        }

        /// <summary>
        /// Copies alpha, red, green and blue one to one from the skin's drawing color.
        /// </summary>
        private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        public System.Windows.Media.Brush NormalColor { get; set; }
        public System.Windows.Media.Brush HoverColor { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush BorderLineColor { get; set; }
        public System.Windows.Media.Brush BackgroundColor { get; set; }

        private void SetupSkins()
        {
            BackgroundColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlLightLight));
            NormalColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlLight));
            HoverColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlDark));
            TextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.WindowText));
            BorderLineColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.Background));

            // The window background takes the hover shade, while the list takes the normal one.
            Background = HoverColor;
            m_list.Background = NormalColor;
            m_list.Foreground = TextColor;
            m_bottomPanelTopLine.Fill = BorderLineColor;
            m_bottomPanel.Background = BackgroundColor;
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            ProjectRestoreItem item = m_list.SelectedItem as ProjectRestoreItem;
            // With nothing selected the click does nothing and the dialog stays open.
            if (item == null)
                return;
            m_Vegas.OpenProject(item.Path);
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
} // CalsaVel.Vegas
