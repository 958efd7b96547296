/*
 * Shows the host's preference entries in an editable, searchable grid tinted with the current skin
 * colors. The constructor gets a PreferenceDialogConfig over COM and binds its item list to
 * m_grid. Typing in m_searchField runs FilterPrefs, which only toggles each entry's Visible flag
 * before the grid is refreshed. Grid edits pass through BeginningEditing and then CellEditEnding,
 * which share two boolean fields to keep TRUE/FALSE values well formed and to re-enable Apply. OK
 * and Cancel record the outcome in m_config.CancelDlg before closing, while Apply pushes
 * preferences through COM at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using CalsaVel.Vegas;
using CalsaVel.MediaSoftware.Skins;
using Color = System.Drawing.Color;
using System.Diagnostics;

namespace VegasUtilities
{
    /// <summary>
    /// Interaction logic for PreferencesDialog.xaml
    /// </summary>
    public partial class PreferencesDialog : Window
    {
        private Vegas                           m_vegas = null;
        /// <summary>
        /// Stays null when COM returns no config; the OK and Cancel handlers check for that before
        /// setting CancelDlg.
        /// </summary>
        private PreferenceDialogConfig          m_config = null;
        /// <summary>
        /// The same list the grid is bound to, so the Visible flags FilterPrefs sets change which
        /// rows appear; null makes filtering a no-op.
        /// </summary>
        private List<PreferenceEntry>           m_data = null;

        public PreferencesDialog(Vegas vegas)
        {
            try
            {
                // Disable data binding tracing output.
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;

                m_vegas = vegas;
                InitializeComponent();

                SetupSkins();
                SetupStrings();
                IPreferenceDialogConfig ipdc = null;
                // The COM call hands back an interface; the cast to the concrete class is what
                // gives access to GetItems and CancelDlg.
                Vegas.COM.GetPrefDialogConfig(out ipdc);
                m_config = (PreferenceDialogConfig)ipdc;
                
                if (m_config != null)
                {
                    m_data = m_config.GetItems();
                    m_grid.ItemsSource = m_data;
                }

                // Focusing the search box lets typing start filtering without a click.
                m_searchField.Focus();

            }
            catch (Exception e)
            {
                // Setup failures are logged instead of thrown, so construction finishes even if
                // some of the steps above were skipped.
                m_vegas.LogEvent("PreferencesDialog Init Failed: " + e.Message);
            }
        }
        /// <summary>
        /// BeginningEditing sets these and CellEditEnding reads them, so they only describe the
        /// edit in progress; isBooleanCellTrue holds the cell's value from before the edit.
        /// </summary>
        bool isBooleanCell = false;
        bool isBooleanCellTrue = false;
        /// <summary>
        /// Sets Visible on every entry without removing any, so the bound list keeps its order and
        /// contents. Matching is case-insensitive because both sides are upper-cased: "cache"
        /// becomes "CACHE", which is found in "DISK CACHE SIZE".
        /// </summary>
        void FilterPrefs(string strToFilterOn)
        {
            // Without a dialog config there is no list to filter.
            if (m_data == null)
                return;

            var strCaps = strToFilterOn.ToUpper();

            foreach (var entry in m_data)
            {
                // Entries whose IsInternal is false are hidden whatever the filter text is.
                if (!entry.IsInternal)
                {
                    entry.Visible = false;
                    continue;
                }

                // An empty filter shows every entry that passed the IsInternal check.
                if (strCaps == "" || entry.Name.ToUpper().Contains(strCaps))
                {
                    entry.Visible = true;
                    continue;
                }

                entry.Visible = false;
            }
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Dispatcher processing is suspended while the Visible flags change, and the grid
            // re-reads its items only after processing resumes.
            using (Dispatcher.DisableProcessing())
            {
                FilterPrefs(m_searchField.Text);
            }
            m_grid.Items.Refresh();
        }

        private System.Windows.Media.Color GetWPFColor(Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        public System.Windows.Media.Brush ColorBG { get; set; }
        public System.Windows.Media.Brush ColorD { get; set; }
        public System.Windows.Media.Brush ColorM { get; set; }
        public System.Windows.Media.Brush ColorL { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush SelectedColor { get; set; }
        public System.Windows.Media.Brush GrayTextColor { get; set; }
        public System.Windows.Media.Brush DisabledColor { get; set; }
        void SetupSkins()
        {
            // Falls back to DarkGray when there is no vegas object to ask.
            InterfaceType interfaceType = InterfaceType.DarkGray;
            if (m_vegas != null)
                m_vegas.GetInterfaceType(out interfaceType);

            ColorL = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlLightLight));
            ColorM = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlLight));
            ColorD = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlDark));
            ColorBG = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlDarkDark));
            TextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.WindowText));
            SelectedColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.Highlight));
            // Kept as a raw color rather than a brush so its channels can be shifted by the
            // interface type below.
            var gText = GetWPFColor(Skins.Colors.GrayText);
            DisabledColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ButtonShadow));

            Resources["ScrollbarColor"] = ColorM;
            Resources["ScrollbarHoverColor"] = ColorL;
            Resources["ScrollbarBackgroundColor"] = ColorD;
            Resources["ScrollbarForegroundColor"] = ColorD;
            Resources["ScrollArrowColor"] = TextColor;

            // A byte cannot be negative, so the -= cases wrap in the default unchecked context.
            // For Light, 0 - 15 becomes 241. Adding 241 to a channel of 128 gives 369, which wraps
            // to 113, the same as subtracting 15.
            byte addRemove = 0;
            switch (interfaceType)
            {
                case InterfaceType.DarkGray:
                    addRemove += 15;
                    break;
                case InterfaceType.Gray:
                    addRemove += 25;
                    break;
                case InterfaceType.Light:
                    addRemove -= 15;
                    break;
                case InterfaceType.White:
                    addRemove -= 5;
                    break;
            }
            // Only R is shifted, and the result is copied into G and B, so the final gray comes
            // from the red channel alone. For example, R=128 under DarkGray gives (143, 143, 143).
            gText.B = gText.G = gText.R += addRemove;
            GrayTextColor = new System.Windows.Media.SolidColorBrush(gText);

            m_mainGrid.Background = ColorD;
            Background = ColorBG;
        }

        /// <summary>
        /// Prefixes every id with the "VegasUtilities." namespace before looking it up, so
        /// "Button.ok" is resolved as "VegasUtilities.Button.ok".
        /// </summary>
        static public string LRZ(string id)
        {
            return Vegas.LRZ(string.Format("VegasUtilities.{0}", id));
        }
        void SetupStrings()
        {
            Title                   = LRZ("Preferences.MainLabel");
            m_searchLabel.Content   = LRZ("Preferences.SearchLabel");
            // Reuses the title string with a colon appended instead of a separate resource.
            m_mainLabel.Content     = LRZ("Preferences.MainLabel")+":";
            m_okButton.Content      = LRZ("Button.ok");
            m_cancelButton.Content  = LRZ("Button.cancel");
            m_applyButton.Content   = LRZ("Button.apply");
        }

        private void M_okButton_Click(object sender, RoutedEventArgs e)
        {
            // CancelDlg tells whoever reads m_config whether the dialog was accepted; it is left
            // unset when there is no config.
            if (m_config != null)
                m_config.CancelDlg = false;
            Close();
        }

        private void M_cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_config != null)
                m_config.CancelDlg = true;
            Close();
        }

        private void M_applyButton_Click(object sender, RoutedEventArgs e)
        {
            Vegas.COM.ApplyPreferences();
            // Apply stays disabled until the next cell edit ends, since CellEditEnding re-enables
            // it.
            m_applyButton.IsEnabled = false;
        }

        private void M_grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

            if(isBooleanCell)
            {
                // Assumes the editing element is a TextBox, and looks only at the first character.
                // For example, "true", "Tx" and "t" all become "TRUE".
                TextBox box = e.EditingElement as TextBox;
                string txt = box.Text;
                if (txt.StartsWith("T") || txt.StartsWith("t"))
                {
                    box.Text = "TRUE";
                }
                else if (txt.StartsWith("F") || txt.StartsWith("f"))
                {
                    box.Text = "FALSE";
                }
                else
                {
                    // Text that starts with neither letter falls back to the value from before the
                    // edit. For example, typing "yes" over a FALSE cell restores "FALSE".
                    if (isBooleanCellTrue)
                    {
                        box.Text = "TRUE";
                    }
                    else
                    {
                        box.Text = "FALSE";
                    }
                    
                }
            }

            // Runs at the end of every edit, boolean or not, so any edit allows Apply again.
            m_applyButton.IsEnabled = true;
        }
        private void M_grid_BeginningEditing(object sender, DataGridBeginningEditEventArgs e)
        {
            // Reads the grid's selected item rather than the row from the event arguments. Only
            // exact, upper-case "TRUE" or "FALSE" values count as boolean cells.
            PreferenceEntry val = m_grid.SelectedItem as PreferenceEntry;
            string text = val.Value;
            if(text == "FALSE" || text  == "TRUE")
            {
                isBooleanCell = true;
                isBooleanCellTrue = text == "TRUE";
            }
            else
            {
                isBooleanCell = false;
            }
        }
    }
}
