using System;
using System.Windows.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Views
{
    /// <summary>
    /// Base of every view that shows one information entity inside an InformationEntityViewControl.
    /// The control keeps one view per zoom range and calls UpdateView, ChangeFocus and
    /// GotDoubleClick on the view it shows.
    /// </summary>
    public class InformationEntityViewBase : UserControl
    {
        private ContextProcessor m_storageContext;
        private Guid m_informationEntityId = Guid.Empty;
        private string m_viewName = string.Empty;

        public InformationEntityViewBase()
        {
        }

        public InformationEntityViewBase(ContextProcessor context)
        {
            this.m_storageContext = context;
        }

        /// <summary>
        /// The name of the view (e.g. "Overview"), set by each view's constructor.
        /// </summary>
        public string ViewName
        {
            get { return m_viewName; }
            set { m_viewName = value; }
        }

        public Guid InformationEntityId
        {
            get { return m_informationEntityId; }
            set { m_informationEntityId = value; }
        }

        /// <summary>
        /// The context processor the view reads from and writes to.
        /// </summary>
        public ContextProcessor StorageContext
        {
            get { return m_storageContext; }
            set { m_storageContext = value; }
        }

        /// <summary>
        /// Refills the view from the InformationEntity in DataContext.
        /// </summary>
        public virtual void UpdateView()
        {
        }

        public virtual void ChangeFocus(bool focus)
        {
        }

        /// <summary>
        /// Called by the hosting control when the entity is opened (double click, double tap or the Open menu item).
        /// </summary>
        public virtual void GotDoubleClick()
        {
        }
    }
}
