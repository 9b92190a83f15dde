/*
 * Shows a context menu for one entity. Most of its items pass the current entity to whichever host
 * subscribed to the matching event, then raise EntityContextMenuClosed. A host first calls one of
 * the SyncUpWithEntity overloads to bind the entity, storage context, selection and navigate
 * option. That call also sets the Treat As visibility, the star item's header (read from the
 * entity's triples) and the Pin/Unpin header. The host then calls Open, which makes the control
 * visible and checks the clipboard to decide whether the link item appears. The handlers and
 * Open's clipboard check read the state bound by the sync call, so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DaldaLor.ContextPlatform;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.Helpers;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for EntityContextMenu.xaml
    /// </summary>
    public partial class EntityContextMenu : UserControl
    {
        /// <summary>
        /// Ids the host treats as selected. The sync overloads append to this list rather than
        /// replace it. The navigate handler chooses its event from the list's count.
        /// </summary>
        public List<Guid> SelectedThings
        {
            get { return m_selectedThings; }
            set { m_selectedThings = value; }
        }
        private List<Guid> m_selectedThings = new List<Guid>();

        /// <summary>
        /// Starts false in the constructor. Nothing in this control reads it.
        /// </summary>
        public bool SentFromSelectedItemsVisualization { get; set; }

        /// <summary>
        /// Passed unchanged to NavigateToSelectedThingsClicked when more than one thing is
        /// selected. The host must set it before the navigate item is clicked.
        /// </summary>
        public Point Center { get; set; }

        /// <summary>
        /// Triples of the bound entity. UpdateStarSticker scans them to decide between "Add Star"
        /// and "Remove Star".
        /// </summary>
        private ObservableCollection<StorageTriple> m_triples = new ObservableCollection<StorageTriple>();

        /// <summary>
        /// Raised after most item clicks so the host can hide or dispose of the menu. It is also
        /// raised by the navigate and link handlers.
        /// </summary>
        public delegate void EntityContextMenuClosedEventHandler(Object sender);
        public event EntityContextMenuClosedEventHandler EntityContextMenuClosed;

        public delegate void OpenEventHandler(EntityContextMenu sender, InformationEntity firstEntity);
        public event OpenEventHandler OpenClicked;

        /// <summary>
        /// This handler and the two Treat As handlers receive only the entity and no menu
        /// reference.
        /// </summary>
        public delegate void RateEventHandler(InformationEntity sender);

        public event RateEventHandler RateClicked;

        public delegate void ShareEventHandler(EntityContextMenu sender, InformationEntity entity);
        public event ShareEventHandler ShareClicked;

        public delegate void TreatAsBookEventHandler(InformationEntity sender);
        public event TreatAsBookEventHandler TreatAsBookClicked;

        public delegate void TreatAsPersonEventHandler(InformationEntity sender);
        public event TreatAsPersonEventHandler TreatAsPersonClicked;

        public delegate void PinEventHandler(EntityContextMenu sender, InformationEntity entity);
        public event PinEventHandler PinClicked;


        public delegate void NavigateToEventHandler(EntityContextMenu sender, InformationEntity entity);    
        public event NavigateToEventHandler NavigateToClicked;

        /// <summary>
        /// Carries the Center point instead of an entity because it covers the whole selection.
        /// </summary>
        public delegate void NavigateToSelectedThingsEventHandler(EntityContextMenu sender, Point centerPoint);
        public event NavigateToSelectedThingsEventHandler NavigateToSelectedThingsClicked;

        public delegate void CommentEventHandler(EntityContextMenu sender, InformationEntity firstEntity);
        public event CommentEventHandler CommentClicked;

        public delegate void ForgetEventHandler(EntityContextMenu sender, InformationEntity firstEntity);
        public event ForgetEventHandler ForgetClicked;

        public delegate void DiscoverRelatedEventHandler(EntityContextMenu sender, InformationEntity firstEntity);
        public event DiscoverRelatedEventHandler DiscoverRelatedClicked;

        public delegate void DiscoverLinkedEventHandler(EntityContextMenu sender, InformationEntity firstEntity);
        public event DiscoverLinkedEventHandler DiscoverLinkedClicked;

        public delegate void CopyEntityEventHandler(EntityContextMenu sender, InformationEntity entity);
        public event CopyEntityEventHandler CopyClicked;

        public delegate void CutEntityEventHandler(EntityContextMenu sender, InformationEntity entity);
        public event CutEntityEventHandler CutClicked;

        public delegate void ShowTagsEventHandler(EntityContextMenu sender, InformationEntity entity);
        public event ShowTagsEventHandler ShowTagsClicked;

        /// <summary>
        /// entity1 is the entity this menu is bound to. entity2 is the single entity copied to the
        /// clipboard, resolved through the storage context.
        /// </summary>
        public delegate void LinkToThingInClipboardEventHandler(EntityContextMenu sender, InformationEntity entity1, InformationEntity entity2);
        public event LinkToThingInClipboardEventHandler LinkToThingInClipboardClicked;


        private InformationEntity m_informationEntity;

        public InformationEntity InformationEntity
        {
            get { return m_informationEntity; }
            set { m_informationEntity = value; }
        }

        /// <summary>
        /// Stays null until a sync call runs. The link handler uses it to load the clipboard
        /// entity, and SyncUpWithEntity2 uses it to load triples.
        /// </summary>
        private ContextProcessor m_storageContext = null;

        public EntityContextMenu()
        {
            this.Loaded += new System.Windows.RoutedEventHandler(EntityContextMenu_Loaded);
            InitializeComponent();
            // The control starts hidden and only becomes visible when Open is called.
            this.Visibility = System.Windows.Visibility.Hidden;
            SentFromSelectedItemsVisualization = false;
        }


        private void EntityContextMenu_Loaded(object sender, RoutedEventArgs e)
        {            
        }

        /// <summary>
        /// Must follow a sync call. When the clipboard holds this application's item format, the
        /// check compares the copied id with the bound entity's id.
        /// </summary>
        public void Open(bool enableSharing, bool pinBoardEnabled)
        {
            this.Visibility = System.Windows.Visibility.Visible;

            // The pin item is collapsed rather than hidden, so it takes no space when the pin
            // board is off.
            if (pinBoardEnabled)
            {
                pinElementMenuItem.Visibility = System.Windows.Visibility.Visible;
            }
            else
                pinElementMenuItem.Visibility = System.Windows.Visibility.Collapsed;

            shareButton.Visibility = enableSharing ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // Becomes true only when the clipboard passes every check below. Otherwise the link
            // item stays hidden.
            bool linkFlag = false;

            IDataObject dataObject = System.Windows.Clipboard.GetDataObject();
            string[] formats = dataObject.GetFormats();

            // Only this application's own clipboard format can enable linking. Text or files on
            // the clipboard leave linkFlag false.
            if (formats.Contains(Constants.ClipboardItemsDataFormat))                
            {
                DalviRiaDataObject data;
                data = (DalviRiaDataObject)dataObject.GetData(Constants.ClipboardItemsDataFormat);

                if (data != null)
                {                    
                    List<Guid> ids = data.EntitiesIds;

                    // Cut items never enable linking. For example, a copy of one other entity
                    // shows the link item, while a cut, or a copy of two entities, hides it.
                    if (data.Action == ClipboardAction.Copy)
                    {
                        if (ids.Count == 1)
                        {
                            Guid id = ids.FirstOrDefault();

                            // Copying the bound entity itself does not offer a link, since the two
                            // ids would match.
                            if (id != m_informationEntity.InformationEntityId)                        
                            {
                                linkFlag = true;
                            }
                        }
                    }                    
                }   
            }

            // Uses Hidden rather than Collapsed, so the item keeps its place in the layout when
            // unavailable.
            if (linkFlag)
                linkElementMenuItem.Visibility = System.Windows.Visibility.Visible;
            else
                linkElementMenuItem.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Binds an entity with an empty extra selection and the navigate item collapsed. The
        /// Pin/Unpin header then reflects only what SelectedThings already holds.
        /// </summary>
        public void SyncUpWithEntity(InformationEntity entity, ContextProcessor storageContext)
        {
            SyncUpWithEntity(entity, storageContext, new List<Guid>(), false);
        }

        /// <summary>
        /// Takes triples from the entity object itself, while SyncUpWithEntity2 loads them from the
        /// storage context. The rest of the two methods is the same.
        /// </summary>
        public void SyncUpWithEntity(InformationEntity entity, ContextProcessor storageContext, List<Guid> selectedThings, bool enableNavigate)
        {
            m_informationEntity = entity;
            m_storageContext = storageContext;
            navigateToElementMenuItem.Visibility = enableNavigate ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // A null Triples collection is replaced by an empty one, so UpdateStarSticker sees no
            // triples and the star item reads "Add Star".
            m_triples = entity.Triples ?? new ObservableCollection<StorageTriple>();

            // the menu is used again for the next thing: "Treat As" shows unless this one is a topic
            treatAsElementMenuItem.Visibility = System.Windows.Visibility.Visible;
            // A null classification keeps Treat As visible. Trailing spaces are trimmed, so a
            // padded topic value still collapses the item.
            if (entity.Classification != null)
                if (entity.Classification.TrimEnd(' ') == Constants.Meanings.Topic)
                {
                    treatAsElementMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                }

            UpdateRelatedCount();
            UpdateLinkedCount();

            // Must run after m_triples is assigned above, because the header depends on those
            // triples.
            UpdateStarSticker();
            // Appends to the existing list, so ids from earlier sync calls remain and still count
            // in the checks below.
            SelectedThings.AddRange(selectedThings);
            if (SelectedThings.Count > 0)
            {
                // The header reads "Unpin" when the bound entity's id is among the selected ids.
                // For example, selection {A, B} with entity B gives "Unpin", while entity C gives
                // "Pin".
                List<Guid> hilitedGuids = this.SelectedThings.Where(i => i == entity.InformationEntityId).ToList();
                if (hilitedGuids.Count > 0)
                {
                    pinElementMenuItem.Header = "Unpin";
                }
                else
                    pinElementMenuItem.Header = "Pin";
            }
            else
                pinElementMenuItem.Header = "Pin";
        }

        /// <summary>
        /// Differs from SyncUpWithEntity only in taking the triples from m_storageContext. The
        /// storage context must therefore be non-null here.
        /// </summary>
        public void SyncUpWithEntity2(InformationEntity entity, ContextProcessor storageContext, List<Guid> selectedThings, bool enableNavigate)
        {
            m_informationEntity = entity;
            m_storageContext = storageContext;
            navigateToElementMenuItem.Visibility = enableNavigate ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // The out parameter replaces m_triples directly with whatever the storage context
            // returns for this entity id.
            bool ret = m_storageContext.GetTriples(entity.InformationEntityId, out m_triples);

            // the menu is used again for the next thing: "Treat As" shows unless this one is a topic
            treatAsElementMenuItem.Visibility = System.Windows.Visibility.Visible;
            if (entity.Classification != null)
                if (entity.Classification.TrimEnd(' ') == Constants.Meanings.Topic)
                {
                    treatAsElementMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                }


            UpdateRelatedCount();
            UpdateLinkedCount();

            UpdateStarSticker();
            SelectedThings.AddRange(selectedThings);
            if (SelectedThings.Count > 0)
            {
                List<Guid> hilitedGuids = this.SelectedThings.Where(i => i == entity.InformationEntityId).ToList();
                if (hilitedGuids.Count > 0)
                {
                    pinElementMenuItem.Header = "Unpin";
                }
                else
                    pinElementMenuItem.Header = "Pin";
            }
            else
                pinElementMenuItem.Header = "Pin";
        }

        /// <summary>
        /// Sets the rate item's header from the bound triples, so its text offers the opposite of
        /// the current star state.
        /// </summary>
        private void UpdateStarSticker()
        {
            // A triple counts as a star only when its predicate and object are both Uri nodes. The
            // predicate must equal Constants.Sticker and the object Constants.Stickers.Star, both
            // compared after trimming trailing spaces. Any such triple, even duplicated, gives
            // "Remove Star".
            List<StorageTriple> triples = m_triples.Where(t => t.Predicate.NodeType == TripleNodeType.Uri && t.Predicate.TextValue.TrimEnd(' ') == Constants.Sticker
                && t.Object.NodeType == TripleNodeType.Uri && t.Object.TextValue.TrimEnd(' ') == Constants.Stickers.Star).ToList();
            if (triples.Count > 0)
            {
                rateElementMenuItem.Header = "Remove Star";
            }
            else
            {
                rateElementMenuItem.Header = "Add Star";
            }

        }


        private void UpdateLinkedCount()
        {

        }

        private void UpdateRelatedCount()
        {
           
        }

        /// <summary>
        /// Shows the pattern most item handlers follow. Without a subscriber to the item's own
        /// event, nothing happens, and EntityContextMenuClosed is not raised either. With a
        /// subscriber, the item event fires only when an entity is bound, but the closed event
        /// fires either way.
        /// </summary>
        private void commentElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (CommentClicked != null)
            {
                if (m_informationEntity != null)
                    CommentClicked(this, m_informationEntity);

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void shareButton_Click_1(object sender, RoutedEventArgs e)
        {
            if (ShareClicked != null)
            {
                if (m_informationEntity != null)
                    ShareClicked(this, m_informationEntity);

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void getRelatedElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (DiscoverRelatedClicked != null)
            {
                if (m_informationEntity != null)
                    DiscoverRelatedClicked(this, m_informationEntity);

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void getLinkedElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (DiscoverLinkedClicked != null)
            {
                if (m_informationEntity != null)
                {
                    DiscoverLinkedClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void deleteElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (ForgetClicked != null)
            {
                if (m_informationEntity != null)
                {
                    ForgetClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        /// <summary>
        /// RateClicked handles both adding and removing a star. The menu does not change its own
        /// triples or header here, so a new sync call is needed to refresh the header.
        /// </summary>
        private void rateElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {

            if (RateClicked != null)
            {
                if (m_informationEntity != null)
                {
                    RateClicked(m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void treatAsBookElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (TreatAsBookClicked != null)
            {
                if (m_informationEntity != null)
                {
                    TreatAsBookClicked(m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void openElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (OpenClicked != null)
            {
                if (m_informationEntity != null)
                {
                    OpenClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        /// <summary>
        /// Only calls the two count updates and raises no event. The menu stays open.
        /// </summary>
        private void discoverElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            UpdateLinkedCount();
            UpdateRelatedCount();
        }

        private void treatAsPersonElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (TreatAsPersonClicked != null)
            {
                if (m_informationEntity != null)
                {
                    TreatAsPersonClicked(m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);

            }
        }

        private void pinElementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (PinClicked != null)
            {
                if (m_informationEntity != null)
                {
                    PinClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        /// <summary>
        /// Raises EntityContextMenuClosed whether or not a navigate event fired. With three
        /// selected ids, NavigateToSelectedThingsClicked receives Center. With one id,
        /// NavigateToClicked receives the bound entity. With none, only the closed event is raised.
        /// </summary>
        private void navigateToElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (SelectedThings.Count > 1)
            {
                if (NavigateToSelectedThingsClicked != null)
                {
                    NavigateToSelectedThingsClicked(this, this.Center);
                }
            }
            else if (SelectedThings.Count == 1)
            {
                if (NavigateToClicked != null)
                {
                    NavigateToClicked(this, m_informationEntity);
                }
            }
            if (EntityContextMenuClosed != null)
                EntityContextMenuClosed(this);
        }


        private void addEvernoteElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void copyEnityElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (CopyClicked != null)
            {
                if (m_informationEntity != null)
                {
                    CopyClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);

            }
        }

        private void cutButton_Click_1(object sender, RoutedEventArgs e)
        {
            if (CutClicked != null)
            {
                if (m_informationEntity != null)
                {
                    CutClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        private void seeTagsElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (ShowTagsClicked != null)
            {
                if (m_informationEntity != null)
                {
                    ShowTagsClicked(this, m_informationEntity);
                }

                if (EntityContextMenuClosed != null)
                    EntityContextMenuClosed(this);
            }
        }

        /// <summary>
        /// Unlike the other item handlers, this one raises EntityContextMenuClosed even when no
        /// host subscribed to LinkToThingInClipboardClicked.
        /// </summary>
        private void linkElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (LinkToThingInClipboardClicked != null)
            {
                if (m_informationEntity != null)
                {
                    // Reads the clipboard again instead of trusting the state seen in Open, since
                    // the clipboard may have changed while the menu was visible.
                    IDataObject dataObject = System.Windows.Clipboard.GetDataObject();
                    string[] formats = dataObject.GetFormats();

                    if (formats != null)
                    {
                        if (formats.Contains(Constants.ClipboardItemsDataFormat))
                        {
                            DalviRiaDataObject data;
                            // The as-cast yields null for unexpected content, so the event is then
                            // skipped instead of raising.
                            data = dataObject.GetData(Constants.ClipboardItemsDataFormat) as DalviRiaDataObject;

                            if (data != null)
                            {
                                List<Guid> ids = data.EntitiesIds;

                                // Uses the same copy-only, single-id rule as Open. Cut items or
                                // multiple ids never produce a link.
                                if (data.Action == ClipboardAction.Copy)
                                {
                                    if (ids.Count == 1)
                                    {
                                        Guid id = ids.FirstOrDefault();

                                        InformationEntity target = null;
                                        // The copied id must resolve through the storage context.
                                        // If Get returns false, no link event fires, but the menu
                                        // still closes below.
                                        if (m_storageContext.Get(id, out target))
                                        {
                                            LinkToThingInClipboardClicked(this, m_informationEntity, target);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Raised in every case so the host always gets a chance to close the menu after a link
            // attempt.
            if (EntityContextMenuClosed != null)
                EntityContextMenuClosed(this);
        }
    }
}
