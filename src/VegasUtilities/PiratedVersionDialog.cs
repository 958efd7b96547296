/*
 * A WPF notice window whose text is either Korean or Chinese, chosen by a flag given to the
 * constructor. The constructor loads the XAML controls and the logo, fills the text fields, and
 * then builds brushes from the host's skin colors. Any exception during that setup is passed to
 * the host's event log instead of being thrown, so the window can still open partly set up. The OK
 * button closes the window. Clicking the link may open a web page chosen by language and edition,
 * and then closes the window.
 */
using System;
using System.Windows;

using CalsaVel.Vegas;
using CalsaVel.MediaSoftware.Skins;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;

namespace VegasUtilities
{
    public partial class PiratedVersionDialog : Window
    {
        private CalsaVel.Vegas.Vegas m_Vegas;
        private bool m_isKorean = false;

        /// <summary>
        /// The order matters because both setup calls write to named controls that exist only after
        /// InitializeComponent has run.
        /// </summary>
        public PiratedVersionDialog(CalsaVel.Vegas.Vegas vegas, bool isKorean)
        {
            try
            {
                m_isKorean = isKorean;
                m_Vegas = vegas;
                InitializeComponent();
                m_vegasLogo.Source = new BitmapImage(new Uri("Resources/vegas-logo.png", UriKind.Relative));

                SetupDialogStrings();
                SetupSkins();
            }
            catch (Exception e) 
            {
                m_Vegas.LogEvent("PiratedVersionDialog Init Failed: " + e.Message);
            }
        }

        /// <summary>
        /// Adds the "VegasUtilities." prefix to the id before passing it on, so "Title" is looked
        /// up as "VegasUtilities.Title".
        /// </summary>
        public static string LRZ(string id )
        {
            return Vegas.LRZ( String.Format( "VegasUtilities.{0}", id ));
        }

        /// <summary>
        /// Writes to controls, so it must run after InitializeComponent. Both branches fill the
        /// same ten text fields and the title.
        /// </summary>
        public void SetupDialogStrings()
        {
            if (m_isKorean)
            {
                m_okButton.Content = "닫기";
                m_field1.Text = "경고！";
                m_field2.Text = "현재 사용중인 " + m_Vegas.LongAppName + " 는 비공식적인 방법을 통해 설치된 것으로 확인되었습니다.";
                m_field3.Text = "따라서 본 소프트웨어는 3일 이내에 작동을 중지할 것입니다.";
                m_field4.Text = "그 이후로는 저장, Export, 랜더링 기능이 영구적으로 비활성됩니다.";
                m_field5.Text = "사용중인 자료를 별도로 저장하거나 또는 즉시 정품 라이센스를 구입하십시오.";
                m_field6.Text = "궁금한 점이 있으면 정식 판매처에 문의하거나 웹 사이트를 방문하십시오.";
                m_field7.Text = "아래의 링크를 클릭하여 대한민국의 독점 판매원인 (주)예시유통의 웹사이트에 연결됩니다.";
                m_field8.Text = "https://www.vendor.example/kr/";
                m_field9.Text = "대표번호: 1500-0000";
                m_field10.Text = "대표이메일: support@distributor.example";
                Title = "중요 공지";
            }
            else
            {
                m_okButton.Content = "关闭";
                m_field1.Text = "警告！";
                m_field2.Text = "您所使用的示例公司软件很可能为非法盗版软件。";
                m_field3.Text = "该软件3天内保存、渲染功能将被永久停用。";
                m_field4.Text = "为了您的数据安全，请及时保存文件，并检查软件是否已经正版授权。";
                // Puts " Edit " between the app name and the suffix when IsVegasPro is true, and
                // otherwise a single space.
                m_field5.Text = m_Vegas.LongAppName + (Appgrade.IsVegasPro() ? " Edit " : " ") + "专业基础版";
                m_field6.Text = "中国区限时特惠抢购";
                m_field7.Text = "请通过以下方式联系独家发行商示例发行公司，获取活动详情。";
                m_field8.Text = "http://www.distributor-cn.example/";
                m_field9.Text = "客服电话：400-0000-000";
                // Filler text that the next line hides, so this branch shows only nine fields.
                m_field10.Text = "Intentionally Left Blank";
                m_field10.Visibility = Visibility.Collapsed;
                Title = "重要通知";
            }
        }

        /// <summary>
        /// Copies the alpha, red, green and blue channels across unchanged.
        /// </summary>
        private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// These brushes are created once, in SetupSkins. Until then they are null.
        /// </summary>
        public Brush NormalColor { get; set; }
        public Brush HoverColor { get; set; }
        public Brush PressColor { get; set; }
        public Brush TextColor { get; set; }
        public Brush SelectedColor { get; set; }
        public Brush HighlightTextColor { get; set; }
        public Brush GrayTextColor { get; set; }
        public Brush BorderLineColor { get; set; }
        public Brush BackgroundColor { get; set; }
        public Brush AlertColor { get; set; }
        private void SetupSkins()
        {
            BackgroundColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLightLight));
            NormalColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLight));
            HoverColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDark));
            PressColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDarkDark));
            TextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.WindowText));
            SelectedColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Highlight));
            HighlightTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.HighlightText));
            GrayTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.GrayText));
            BorderLineColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Background));
            AlertColor = new SolidColorBrush(Colors.Red);

            m_bottomPanel.Background = BackgroundColor;
            // The window uses the darker control color, while the bottom panel uses the lightest
            // one, which sets the panel apart.
            this.Background = HoverColor;
            // The chained assignment gives the warning heading and the third line the same red
            // brush.
            m_field1.Foreground = m_field3.Foreground = AlertColor;
            m_field8.Foreground = SelectedColor;
            m_bottomPanelTopLine.Fill = BorderLineColor;
            // Divides one unit by the host's UI scale factor, so the divider gets thinner as the
            // factor gets larger.
            m_bottomPanelTopLine.Height = 1 / m_Vegas.UIScaleFactor();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The Korean branch always opens one fixed page. The other branch opens a page only when
        /// one of the two edition checks is true, so when neither is true nothing opens.
        /// </summary>
        private void WebLinkMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if(m_isKorean)
            {
                Process.Start("https://www.vendor.example/kr/");
            }
            else
            {
                if (Appgrade.IsVegasPro())
                {
                    Process.Start("https://rdir.vendor.example/?page=Q56CSB3KP6KJ");
                }
                else if(Appgrade.IsVMSPE())
                {
                    Process.Start("https://rdir.vendor.example/?page=9ENT14I1OWVL");
                }
            }
            // Runs on every path, so the window closes even when no page was opened.
            this.Close();
        }
    }
}
