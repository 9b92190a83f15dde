/*
 * Shows one information entity as a compact overview: its display name in an editable text box and
 * a thumbnail. DataContext changes refill it through UpdateView, which moves the thumbnail
 * subscription to the new entity and requests its thumbnail from the storage context. A double
 * click opens the entity's file at the path the storage context gives and records the opening.
 * Edits of the name are reported through ItemRenamed. The name box looks like plain text until the
 * mouse is over it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Views.Files.GenericFile
{
    /// <summary>
    /// Interaction logic for GenericFileOverviewView.xaml
    /// </summary>
    public partial class GenericFileOverviewView : InformationEntityViewBase
    {
        private bool m_initialized = false;

        private InformationEntity m_informationEntity = new InformationEntity();

        public GenericFileOverviewView(ContextProcessor context) : base(context)
        {
            this.InitializeComponent();
            // Loaded gives the name box its flat look, and MouseEnter and MouseLeave switch
            // between that look and a bordered white box.
            this.Loaded += GenericFileOverviewView_Loaded;
            this.DataContextChanged += GenericFileOverviewView_DataContextChanged;
            ViewName = "Overview";
        }

        public GenericFileOverviewView()
        {
            this.InitializeComponent();
        }

        private void GenericFileOverviewView_Loaded(object sender, RoutedEventArgs e)
        {
            labelDisplayName.BorderThickness = new Thickness(0);
            labelDisplayName.Background = System.Windows.Media.Brushes.Transparent;
        }

        void GenericFileOverviewView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateView();
        }

        public override void GotDoubleClick()
        {
            OpenFile();
        }

        /// <summary>
        /// Opens the file the entity stands for with the program the system associates with it,
        /// and remembers the opening in the context.
        /// </summary>
        private void OpenFile()
        {
            string uncPath = string.Empty;
            // Nothing happens when there is no storage context, when GetData fails, or when it
            // returns an empty path.
            if (StorageContext != null && StorageContext.GetData(m_informationEntity, out uncPath) && uncPath.Length > 0)
            {
                System.Diagnostics.Process cmd = new System.Diagnostics.Process();
                // The path is trimmed of trailing spaces before the process is started with it.
                cmd.StartInfo = new System.Diagnostics.ProcessStartInfo(uncPath.TrimEnd(' '));
                cmd.Start();

                // Remember event in context
                StorageAction triggeredAction;
                // The opening is recorded by entity id only after the process has started, so if
                // Start throws, nothing is recorded.
                if (StorageContext.RememberEntityOpenedAction(m_informationEntity.InformationEntityId, out triggeredAction))
                {
                }
            }
        }

        public override void UpdateView()
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(InformationEntity))
            {
                // The old entity is unhooked first so that its thumbnail can't land on the entity
                // shown now.
                if (m_informationEntity != null)
                    m_informationEntity.ThumbnailLoaded -= m_informationEntity_ThumbnailLoaded;
                m_informationEntity = this.DataContext as InformationEntity;
                this.InformationEntityId = m_informationEntity.InformationEntityId;
                // Setting the text raises TextChanged, but the text then equals the entity's name,
                // so no rename is reported.
                labelDisplayName.Text = m_informationEntity.DisplayName;

                if (StorageContext != null)
                {
                    m_informationEntity.ThumbnailLoaded += m_informationEntity_ThumbnailLoaded;
                    m_informationEntity.TryGetThumbnail(StorageContext);
                }

                m_initialized = true;
            }
        }

        void m_informationEntity_ThumbnailLoaded(object sender, System.Windows.Media.ImageSource thumbnail)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate()
            {
                imageThumbnail.Source = thumbnail;
            }));
        }

        public delegate void ItemRenamedEventHandler(object sender, string newName);
        public event ItemRenamedEventHandler ItemRenamed;
        private void labelDisplayName_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Raises ItemRenamed only for a non-empty text that differs from the entity's name
            // once trailing spaces are trimmed from both. For example, a name of "Report " with
            // text "Report" raises nothing, while text "Report2" raises the event with "Report2".
            // The entity's name isn't changed here, so each further edit that still differs raises
            // the event again.
            if (labelDisplayName.Text.Length > 0)
                if (m_informationEntity != null)
                    if (m_informationEntity.DisplayName != null)
                        if (labelDisplayName.Text.TrimEnd(' ') != m_informationEntity.DisplayName.TrimEnd(' '))
                            if (ItemRenamed != null)
                                ItemRenamed(this, labelDisplayName.Text.TrimEnd(' '));
        }

        private void labelDisplayName_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // On hover the box shows a border and a white background, so it reads as an editable
            // field.
            labelDisplayName.BorderThickness = new Thickness(1);
            labelDisplayName.Background = System.Windows.Media.Brushes.White;
        }

        private void labelDisplayName_MouseLeave_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            labelDisplayName.BorderThickness = new Thickness(0);
            labelDisplayName.Background = System.Windows.Media.Brushes.Transparent;
        }
    }
}
