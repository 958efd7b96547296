using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalsaVel.Vegas.VegasUtilities
{
    /// <summary>
    /// Represents a tab page view in a tabbed user interface.
    /// </summary>
    [ContentProperty("Content")]
    [DefaultProperty("Content")]
    public class TabPage : DependencyObject, INotifyPropertyChanged
    {
        // cached fields
        private String m_title;
        /// <summary>
        /// The fields are plain rather than dependency properties, so template bindings see changes
        /// only through PropertyChanged.
        /// </summary>
        private DataTemplate m_icon;
        private bool m_isSelected;
        private FrameworkElement m_content;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the title of the tab.
        /// </summary>
        public String Title
        {
            get { return m_title; }
            set
            {
                // The equality check skips notifications when the value is unchanged.
                if (m_title != value)
                {
                    m_title = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon of the tab.
        /// </summary>
        public DataTemplate Icon
        {
            get { return m_icon; }
            set
            {
                if (m_icon != value)
                {
                    m_icon = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tab is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return m_isSelected; }
            // set by TabView
            internal set
            {
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the automation ID of the tab.
        /// </summary>
        public string AutomationId
        {
            // This is derived from the content's automation id. For example, content with id
            // "Settings" gives "SettingsTabButton".
            get { return System.Windows.Automation.AutomationProperties.GetAutomationId(Content) + "TabButton"; }
        }

        /// <summary>
        /// Gets or sets the content of the tab.
        /// </summary>
        public FrameworkElement Content
        {
            get { return m_content; }
            set
            {
                if (m_content != value)
                {
                    m_content = value;
                    NotifyPropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// A simple tab view that shows the selected tab page.
    /// </summary>
    [ContentProperty("Tabs")]
    [DefaultProperty("Tabs")]
    public partial class TabView : UserControl, INotifyPropertyChanged
    {
        #region Dependency Property/Event definitions

        /// <summary>
        /// Read-only so outside code cannot swap the collection and lose the CollectionChanged
        /// subscription. The metadata has no default, so each instance gets its own collection in
        /// the constructor.
        /// </summary>
        public static readonly DependencyPropertyKey TabsPropertyKey = DependencyProperty.RegisterReadOnly("Tabs", typeof(ObservableCollection<TabPage>), typeof(TabView), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty TabsProperty = TabsPropertyKey.DependencyProperty;

        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Represents a collection of tab pages in the TabView.
        /// </summary>
        public ObservableCollection<TabPage> Tabs
        {
            get { return (ObservableCollection<TabPage>)GetValue(TabsProperty); }
        }

        private TabPage m_selectedTab;

        /// <summary>
        /// Gets or sets the selected tab page in the TabView.
        /// </summary>
        public TabPage SelectedTab
        {
            get
            {
                return m_selectedTab;
            }
            set
            {
                // The old page is cleared before the new one is set, so two pages are never
                // selected at once.
                if (m_selectedTab != value)
                {
                    // toggle IsSelected property
                    if (m_selectedTab != null)
                    {
                        m_selectedTab.IsSelected = false;
                    }
                    m_selectedTab = value;
                    if (m_selectedTab != null)
                    {
                        m_selectedTab.IsSelected = true;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabView"/> class.
        /// </summary>
        public TabView()
        {
            // The XAML binds Tabs and SelectedTab.Content against the control itself. This also
            // replaces any inherited DataContext for this element.
            DataContext = this;

            // collection changed
            SetValue(TabsPropertyKey, new ObservableCollection<TabPage>());
            // This is subscribed before any pages are added, so the first page added through the
            // content property becomes the selection.
            Tabs.CollectionChanged += OnCollectionChanged;

            InitializeComponent();
        }

        /// <summary>
        /// Handles the Clicked event of the TabButton.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TabButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Each button's DataContext is the TabPage supplied by the ItemTemplate.
            if (((sender as FrameworkElement)?.DataContext is TabPage tabPage))
            {
                SelectedTab = tabPage;
            }
        }

        /// <summary>
        /// Handles the collection changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // removed tab page? A reset (Clear) names no old items, so the page is looked for in
            // what is left.
            var itemRemoved = args.OldItems?.Contains(SelectedTab) ?? !Tabs.Contains(SelectedTab);
            // Selection falls back to the first page when nothing is selected or the selected page
            // was removed. It becomes null once the collection is empty.
            var selectedTabCheck = SelectedTab != null;
            if (!selectedTabCheck || itemRemoved)
            {
                // if not pick first tab as default
                SelectedTab = Tabs.FirstOrDefault();
            }
        }
    }
}
