using System;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The view of a web page entity placed when the analysis of the page completes.
    /// </summary>
    public class WebPagePartialViewControl : InformationEntityViewControl
    {
        private Guid m_informationEntityId = Guid.Empty;

        public event EventHandler OpenWorkspaceCalled;

        public WebPagePartialViewControl(WebPageMetadata metadata)
        {
            this.Metadata = metadata;
            this.MouseDoubleClick += (s, e) =>
            {
                if (OpenWorkspaceCalled != null) OpenWorkspaceCalled(this, EventArgs.Empty);
            };
        }

        public WebPageMetadata Metadata { get; private set; }

        public string WebPageUrl
        {
            get { return Metadata == null ? string.Empty : (Metadata.BaseURL ?? string.Empty).TrimEnd(' '); }
        }

        /// <summary>
        /// The web page entity the view shows; setting it loads the entity (see SyncUpViewWithInformationEntity).
        /// </summary>
        public new Guid InformationEntityId
        {
            get { return m_informationEntityId; }
            set
            {
                m_informationEntityId = value;
                SyncUpViewWithInformationEntity();
            }
        }

        public double SpaceCanvasScaleX { get; set; }

        public double SpaceCanvasScaleY { get; set; }

        /// <summary>
        /// Loads the web page entity from the ContextProcessor of the main window and shows it.
        /// </summary>
        public void SyncUpViewWithInformationEntity()
        {
            this.Dispatcher.Invoke(() =>
            {
                var shell = System.Windows.Application.Current.MainWindow as ShellWindow;
                var context = this.ContextProcessor ?? (shell == null ? null : shell.StorageContext);
                InformationEntity entity;
                if (context != null && m_informationEntityId != Guid.Empty && context.Get(m_informationEntityId, out entity))
                {
                    SyncUpViewWithInformationEntity(entity, context, this.ZoomLevel, 0, 0);
                }
            });
        }
    }
}
