/*
 * Provides a WPF integer spinner whose value is kept between a minimum and a maximum and mirrored
 * in the text box txtNum. Up and down buttons, typed text and the NumValue, MinValue and MaxValue
 * properties all route through CheckValue, which clamps by assigning back through the NumValue
 * setter. The constructor must build the XAML controls before SetupSkins, because SetupSkins
 * converts the Skins palette into WPF brushes and paints txtNum.
 */
using CalsaVel.MediaSoftware.Skins;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VegasUtilities
{
    /// <summary>
    /// MxSpinner.xaml の相互作用ロジック
    /// </summary>
    public partial class MxSpinner : UserControl
    {
        private int _numValue;
        private int _maxValue = 100;
        private int _minValue;

        public MxSpinner()
        {
            InitializeComponent();
            SetupSkins();
            // Shows the starting value, 0, since nothing has been assigned yet.
            txtNum.Text = _numValue.ToString();
        }

        public int NumValue
        {
            get { return _numValue; }
            set
            {
                // The field is stored before CheckValue runs, so the clamp compares against the
                // newly assigned value.
                _numValue = value;
                CheckValue();
                // Writes the value as assigned, not the clamped one; a change of text then goes
                // through txtNum_TextChanged, which parses and clamps again.
                txtNum.Text = value.ToString();
            }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                // Changing a bound re-clamps the current value at once.
                _maxValue = value;
                CheckValue();
            }
        }

        public int MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                CheckValue();
            }
        }

        private void CheckValue()
        {
            // Only one bound is applied per call, and the maximum is tested first. With MaxValue
            // 100, a NumValue of 120 becomes 100. Writing through the property, not the field,
            // also updates the text box.
            if (NumValue > MaxValue)
                NumValue = MaxValue;
            else if (NumValue < MinValue)
                NumValue = MinValue;
        }

        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            NumValue = NumValue + 1;
            CheckValue();
        }

        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            NumValue = NumValue - 1;
            CheckValue();
        }

        private void txtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Guards against the event firing before the txtNum field has been assigned.
            if (txtNum == null)
                return;
            int parsed;
            // Text that does not parse is replaced by the last stored value. For example, "12a"
            // after 12 restores "12".
            if (int.TryParse(txtNum.Text, out parsed))
                _numValue = parsed;
            else
                txtNum.Text = _numValue.ToString();
            CheckValue();
        }
        System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            // Copies the alpha, red, green and blue bytes unchanged from the System.Drawing color.
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }


        public System.Windows.Media.Brush NormalColor { get; set; }
        public System.Windows.Media.Brush HoverColor { get; set; }
        public System.Windows.Media.Brush PressColor { get; set; }
        public System.Windows.Media.Brush TextColor { get; set; }
        public System.Windows.Media.Brush SelectedColor { get; set; }
        public System.Windows.Media.Brush HighlightTextColor { get; set; }
        public System.Windows.Media.Brush GrayTextColor { get; set; }    
        public System.Windows.Media.Brush BackgroundColor { get; set; }
        public System.Windows.Media.Brush BorderLineColor { get; set; }

        /// <summary>
        /// The brush properties are plain auto-properties. Reassigning one later does not recolor
        /// the control, because only Background and txtNum receive brushes here.
        /// </summary>
        void SetupSkins()
        {
            NormalColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLight));
            HoverColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDark));
            PressColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDarkDark));


            TextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.WindowText));
            SelectedColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Highlight));
            HighlightTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.HighlightText));
            GrayTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.GrayText));
            BackgroundColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLightLight));
            BorderLineColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Background));

            this.Background = BackgroundColor;

            txtNum.Background = NormalColor;
            txtNum.Foreground = TextColor;
            txtNum.BorderBrush = GrayTextColor;

        }
    
    }
}
