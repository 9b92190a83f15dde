using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform;
using System.Threading.Tasks;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Summary information for the Minimap class.
    /// </summary>
    public partial class Minimap : UserControl
    {
        private ContextProcessor m_storageContext;

        #region Constructors

        /// <summary>
        /// Initializers the minimap asynchronously.
        /// </summary>
        /// <param name="storageContext">The storage context.</param>
        public async void InitializeMinimap(ContextProcessor storageContext)
        {
            m_storageContext = storageContext;

            // Perform initial load of the Personal Universe
            await Task.Run(() => m_storageContext.GetAll());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Minimap"/> class.
        /// </summary>
        public Minimap()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handling
        
        private void Minimap_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
    }
}
