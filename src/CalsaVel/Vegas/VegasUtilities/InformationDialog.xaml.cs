/*
 * Shows a modal message whose title and text come from m_dlgArgs and whose colours come from the
 * host skin. The constructor sets only buttons and colours and no text, so callers fill m_dlgArgs
 * and then call SetupDialogStrings before showing the window. OK sets m_result and closes, and
 * Cancel only closes. OnClose copies the outcome into m_dlgArgs.WasCancelled, so a caller can read
 * either m_result or the args afterwards.
 */
using CalsaVel.VegasUtilities;
using System;
using System.Windows;

namespace CalsaVel.Vegas.VegasUtilities
{
    /// <summary>
    /// A modal message with a title, a description and OK; showCancel adds Cancel. m_result is true
    /// only when OK is pressed.
    /// </summary>
    public partial class InformationDialog : Window
    {
        private Vegas m_Vegas;
        /// <summary>
        /// Callers fill this before SetupDialogStrings reads it. Its WasCancelled is written back
        /// when the dialog closes.
        /// </summary>
        public IInfoDialogArgs m_dlgArgs = new InfoDialogArgs();
        public bool m_result = false;

        /// <summary>
        /// Exactly one of OK and Cancel is the default button, chosen by defaultToCancel.
        /// showCancel only changes whether Cancel is visible.
        /// </summary>
        public InformationDialog(Vegas vegas, bool extraFlag1, bool showCancel, bool defaultToCancel, bool extraFlag2 = false,
                                 bool extraFlag3 = false, string extraText1 = "", string extraText2 = "", bool extraFlag4 = false)
        {
            m_Vegas = vegas;
            // Must come before the lines below, because the named controls such as m_cancelButton
            // are only created here.
            InitializeComponent();
            m_cancelButton.Visibility = showCancel ? Visibility.Visible : Visibility.Collapsed;
            m_cancelButton.IsDefault = defaultToCancel;
            m_okButton.IsDefault = !defaultToCancel;
            SetupSkins();
        }

        /// <summary>
        /// Adds the prefix before the host lookup, so "Button.ok" is looked up as
        /// "VegasUtilities.Button.ok".
        /// </summary>
        public static string LRZ(string id) { return Vegas.LRZ(String.Format("VegasUtilities.{0}", id)); }

        /// <summary>
        /// Copies the args' current values once, so later changes to m_dlgArgs are not shown unless
        /// this is called again.
        /// </summary>
        public void SetupDialogStrings()
        {
            Title = m_dlgArgs.Title;
            m_description.Text = m_dlgArgs.Description;
            m_okButton.Content = LRZ("Button.ok");
            m_cancelButton.Content = LRZ("Button.cancel");
        }

        private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            // Copies alpha and each channel unchanged, so an opaque colour such as (255, 48, 48,
            // 48) stays opaque.
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        public System.Windows.Media.Brush HoverColor { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush BorderLineColor { get; set; }
        public System.Windows.Media.Brush BackgroundColor { get; set; }

        private void SetupSkins()
        {
            BackgroundColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlLightLight));
            HoverColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.ControlDark));
            TextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.WindowText));
            BorderLineColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(CalsaVel.MediaSoftware.Skins.Skins.Colors.Background));

            // The window itself takes HoverColor (ControlDark), while the bottom panel takes
            // BackgroundColor (ControlLightLight).
            Background = HoverColor;
            m_description.Foreground = TextColor;
            m_bottomPanelTopLine.Fill = BorderLineColor;
            m_bottomPanel.Background = BackgroundColor;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close, so the value is already true for code that runs while the window
            // closes, such as OnClose.
            m_result = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // m_result keeps its initial false, which OnClose turns into WasCancelled = true.
            Close();
        }

        /// <summary>
        /// Writes the outcome into m_dlgArgs, so a caller holding only the args object can tell
        /// whether OK was pressed.
        /// </summary>
        private void OnClose(object sender, EventArgs e)
        {
            // Any way out other than OK counts as cancelled.
            m_dlgArgs.WasCancelled = !m_result;
        }
    }
}
