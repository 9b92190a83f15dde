/*
 * Shows the entities of an observable collection passed in as DataContext in a list box, copying
 * them one by one into an owned collection that the list box is bound to once loaded. Picking an
 * item stores it, raises EntitySelected and then clears the selection. Pointer enter and leave
 * events on the pane and its list box keep IsTouchInSearchPane current. A separate event-args
 * class carries a notification.
 */
using Blake.NUI.WPF.Gestures;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;
using System.Collections.ObjectModel;
namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for SearchResultsPane.xaml
    /// </summary>
    public partial class SearchResultsPane : Border
    {

        
        public event EntitySelectedEventHanlder EntitySelected;
        public delegate void EntitySelectedEventHanlder(object sender, SelectedEntityEventArgs e);
        /// <summary>
        /// Owned by the pane and set as the list box's ItemsSource on Loaded. It is only changed on
        /// the UI thread, either by Clear in the DataContext handler or through Dispatcher.Invoke
        /// during population.
        /// </summary>
        internal ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> m_searchResultsCollection;
        /// <summary>
        /// Incremented on each accepted DataContext change, so adds queued by an older population
        /// can tell they are stale.
        /// </summary>
        private int m_populateVersion;

        public SearchResultsPane()
        {
            this.InitializeComponent();

            this.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(SearchResultsPane_DataContextChanged);
            m_searchResultsCollection = new ObservableCollection<InformationEntity>();
            this.Loaded += new RoutedEventHandler(SearchResultsPane_Loaded);
            surfaceListBoxSearchResults.SelectionChanged += new SelectionChangedEventHandler(surfaceListBoxSearchResults_SelectionChanged);
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(SearchResultsPane_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(SearchResultsPane_MouseLeave);
            surfaceListBoxSearchResults.MouseEnter += new System.Windows.Input.MouseEventHandler(surfaceListBoxSearchResults_MouseEnter);
            surfaceListBoxSearchResults.MouseLeave += new System.Windows.Input.MouseEventHandler(surfaceListBoxSearchResults_MouseLeave);
        }

        void surfaceListBoxSearchResults_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Activity is otside of surfacelistbox in Search pane");
            this.IsTouchInSearchPane = false;
        }

        void surfaceListBoxSearchResults_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Activity is inside of surfacelistbox in Search pane");
            this.IsTouchInSearchPane = true;
        }

        void SearchResultsPane_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Activity is otside of Search pane");
            this.IsTouchInSearchPane = false;
        }

        void SearchResultsPane_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Activity is inside of Search pane");
            this.IsTouchInSearchPane = true;
        }




        void surfaceListBoxSearchResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (surfaceListBoxSearchResults.SelectedItem != null)
            {
                // The as cast yields null if the item is not an InformationEntity, and the event
                // is still raised with that null.
                DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity = surfaceListBoxSearchResults.SelectedItem as DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity;
                this.InformationEntity = entity;
                if (EntitySelected != null)
                {
                    SelectedEntityEventArgs ev = new SelectedEntityEventArgs();
                    ev.Entity = entity;
                    EntitySelected(this, ev);
                }
                // Resetting to -1 lets the same item be picked again. The SelectionChanged this
                // raises arrives with SelectedItem null and is skipped by the check above.
                surfaceListBoxSearchResults.SelectedIndex = -1;
            }
        }
        void SearchPane_TapGesture(object sender, GestureEventArgs e)
        {
        }
        /// <summary>
        /// Set true on entering and false on leaving either the pane or its list box, so it
        /// reflects whichever of those events came last.
        /// </summary>
        public bool IsTouchInSearchPane { get; internal set; }
        void SearchResultsPane_Loaded(object sender, RoutedEventArgs e)
        {
            surfaceListBoxSearchResults.ItemsSource = m_searchResultsCollection;
        }
        async void SearchResultsPane_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
            if (this.DataContext != null)
            {
                // This is an exact type match, so a subclass of
                // ObservableCollection<InformationEntity>, or any other value, leaves the current
                // list untouched.
                if(this.DataContext.GetType() == typeof(ObservableCollection<InformationEntity>)){

                ObservableCollection<InformationEntity> searchResults = this.DataContext as ObservableCollection<InformationEntity>;

                // Example: a first change takes version 1. If a second change arrives mid-loop, it
                // takes 2 and clears the list, and every remaining add from the first loop sees 1
                // != 2 and returns.
                int version = ++m_populateVersion;
                m_searchResultsCollection.Clear();

                // The loop runs on a pool thread, but each Add is marshalled synchronously to the
                // UI thread, so items appear one at a time without the handler blocking.
                await Task.Run(() => {
                    foreach (DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity in searchResults) 
                    {
                        this.Dispatcher.Invoke(() => {
                            if (version != m_populateVersion) return;

                            m_searchResultsCollection.Add(entity);   
                        });
                    }
                }
                );
            
                }}
        }


    }




    /// <summary>
    /// Carries the Notification for a click. It does not derive from EventArgs.
    /// </summary>
    public class NotificationClickedEventArgs
    {
        public NotificationClickedEventArgs()
        {
        }

        /// <summary>
        /// The notification clicked
        /// </summary>
        public DaldaLor.ContextPlatform.Notifications.Notification Notification { get; set; }
    }

}
