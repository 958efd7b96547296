/*
 * Builds a skinned yes/no prompt that offers to open a fixed web page. The constructor loads the
 * logo image, fills the texts through LRZ and applies skin brushes, logging any failure through
 * the stored vegas object instead of throwing. Choosing Yes or releasing the mouse on the address
 * text both start the page and close the window, while No only closes it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CalsaVel.Vegas;
using CalsaVel.MediaSoftware.Skins;
using Color = System.Drawing.Color;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace VegasUtilities
{
    /// <summary>
    /// Interaction logic for VegasPOSTUpsellDialog.xaml
    /// </summary>
    public partial class VegasPOSTUpsellDialog : Window
    {
        /// <summary>
        /// Needed after construction by SetupSkins, for the scale factor, and by the failure log.
        /// </summary>
        private Vegas m_Vegas = null;

        public VegasPOSTUpsellDialog(Vegas vegas)
        {
            try
            {
                m_Vegas = vegas;
                this.InitializeComponent();
                m_vegasLogo.Source = new BitmapImage(new Uri("Resources/vegas-logo.png", UriKind.Relative));

                SetupDialogStrings();
                SetupSkins();
            }
            catch (System.Exception e)
            {
                // Setup failures are logged rather than thrown, so the window may open with its
                // texts or colors only partly set.
                m_Vegas.LogEvent("VegasPOSTUpsellDialog Init Failed: " + e.Message);
            }
        }

        #region "Resource Strings and Localization"

        /// <summary>
        /// Prefixes every id with "VegasUtilities.", so "Button.yes" is resolved as
        /// "VegasUtilities.Button.yes".
        /// </summary>
        public static string LRZ(string id)
        {
            return Vegas.LRZ(string.Format("VegasUtilities.{0}", id));
        }
        public void SetupDialogStrings()
        {
            this.Title              = LRZ("POSTUpsellDialog.Title");
            m_YesButton.Content     = LRZ("Button.yes");
            m_NoButton.Content      = LRZ("Button.no");
            m_field1.Text           = LRZ("POSTUpsellDialog.Missing");
            // The address is a literal rather than a localized string, and it matches the one the
            // Yes and mouse-up handlers start.
            m_field2.Text           = "https://www.videoeditor-vendor.example/";
            m_field3.Text           = LRZ("POSTUpsellDialog.WebRedirtConfirm");

        }

        #endregion

        #region "Skinning"

        private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public System.Windows.Media.Brush NormalColor { get; set; }
        public System.Windows.Media.Brush HoverColor { get; set; }
        public System.Windows.Media.Brush PressColor { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush SelectedColor { get; set; }
        public System.Windows.Media.Brush HighlightTextColor { get; set; }
        public System.Windows.Media.Brush GrayTextColor { get; set; }
        public System.Windows.Media.Brush BorderLineColor { get; set; }
        public System.Windows.Media.Brush BackgroundColor { get; set; }
        public System.Windows.Media.Brush AlertColor { get; set; }

        void SetupSkins()
        {
            // Brush names describe button states, but here they also color panels: the lightest
            // control color fills the bottom panel and the "hover" color fills the window.
            BackgroundColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlLightLight));
            NormalColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlLight));
            HoverColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlDark));
            PressColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.ControlDarkDark));
            TextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.WindowText));
            SelectedColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.Highlight));
            HighlightTextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.HighlightText));
            GrayTextColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.GrayText));
            BorderLineColor = new System.Windows.Media.SolidColorBrush(GetWPFColor(Skins.Colors.Background));
            AlertColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);

            m_bottomPanel.Background = BackgroundColor;
            Background = HoverColor;

            // The address text is drawn in the highlight color to mark it as clickable.
            m_field2.Foreground = SelectedColor;

            m_bottomPanelTopLine.Fill = BorderLineColor;
            m_bottomPanelTopLine.Height = 1.0 / m_Vegas.UIScaleFactor();

        }
        #endregion

        #region "UI Event Handlers"

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            // Starts the same address shown in m_field2, then closes the prompt.
            System.Diagnostics.Process.Start("https://www.videoeditor-vendor.example/");
            Close();


        }
        private void WebLinkMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse on the address text does the same as pressing Yes.
            System.Diagnostics.Process.Start("https://www.videoeditor-vendor.example/");
            Close();
        }


        #endregion

    }
}
