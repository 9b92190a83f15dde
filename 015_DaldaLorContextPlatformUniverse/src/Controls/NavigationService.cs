/*
 * Walks a history of workspace views held by a ContextProcessor, tracking one current view and
 * that view's creation time. Every availability check, caption and step asks the processor again
 * for the view before or after the current view's ViewId, so nothing is cached here. Navigating
 * replaces the current view through its property setter, which raises
 * CurrentWorkspaceViewItemChanged for listeners such as NavigationButtons, and then updates
 * CurrentTime.
 */
using System;

using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    public class NavigationService {
        #region Constructors
        public NavigationService( ContextProcessor context, WorkspaceViewItem currentWorkspaceViewItem ) {
            this.m_context = context;
            // The field is set directly, so no change event fires during construction; CurrentTime
            // then starts at the initial view's DateCreated.
            this.m_currentWorkspaceViewItem = currentWorkspaceViewItem;
            this.CurrentTime = CurrentWorkspaceViewItem.DateCreated;
        }
        #endregion

        #region NavigationService Properties
        private ContextProcessor m_context;
        public ContextProcessor Context {
            get {
                return this.m_context;
            }
            set {
                this.m_context = value;
            }
        }

        public event NavigationEventHandler NavigationOccured;
        public delegate void NavigationEventHandler( object sender, NavigationButtonClickedEventArgs e );

        private WorkspaceViewItem m_currentWorkspaceViewItem;
        public event CurrentWorkspaceViewItemChangedEventHandler CurrentWorkspaceViewItemChanged;
        public delegate void CurrentWorkspaceViewItemChangedEventHandler( object sender, WorkspaceViewItem newWorkspaceViewItem );
        public WorkspaceViewItem CurrentWorkspaceViewItem {
            get {
                return this.m_currentWorkspaceViewItem;
            }
            // Raises the change event on every assignment, even when the same view is assigned
            // again.
            set {
                this.m_currentWorkspaceViewItem = value;
                if ( this.CurrentWorkspaceViewItemChanged != null )
                    this.CurrentWorkspaceViewItemChanged( this, value );
            }
        }

        /// <summary>
        /// The constructor and both Navigate methods keep this equal to the current view's
        /// DateCreated.
        /// </summary>
        public DateTime CurrentTime { get; set; }

        public string PreviousWorkspaceViewItemDisplayName {
            get {
                // Returns " to " plus the earlier view's display name, or an empty string when the
                // processor reports none; callers append the result directly to a caption.
                string nameToReturn = string.Empty;
                WorkspaceViewItem previousWorkspaceViewItem = new WorkspaceViewItem();
                if ( m_context.GetViewBeforeView( this.CurrentWorkspaceViewItem.ViewId, out previousWorkspaceViewItem ) ) {
                    nameToReturn = " to " + previousWorkspaceViewItem.DisplayName;
                }
                return nameToReturn;
            }
        }

        public string NextWorkspaceViewItemDisplayName {
            get {
                string nameToReturn = string.Empty;
                WorkspaceViewItem nextWorkspaceViewItem = new WorkspaceViewItem();
                if ( m_context.GetViewAfterView( this.CurrentWorkspaceViewItem.ViewId, out nextWorkspaceViewItem ) ) {
                    nameToReturn = " to " + nextWorkspaceViewItem.DisplayName;
                }
                return nameToReturn;
            }
        }

        /// <summary>
        /// True exactly when the processor finds a view before the current one; the view it finds
        /// is discarded.
        /// </summary>
        public bool IsBackAvailable {
            get {
                bool flagToReturn = false;
                WorkspaceViewItem previousWorkspaceViewItem = new WorkspaceViewItem();
                if ( m_context.GetViewBeforeView( this.CurrentWorkspaceViewItem.ViewId, out previousWorkspaceViewItem ) ) {
                    flagToReturn = true;
                }
                return flagToReturn;
            }
        }

        public bool IsForwardAvailable {
            get {
                bool flagToReturn = false;
                WorkspaceViewItem nextWorkspaceViewItem = new WorkspaceViewItem();
                if ( m_context.GetViewAfterView( this.CurrentWorkspaceViewItem.ViewId, out nextWorkspaceViewItem ) ) {
                    flagToReturn = true;
                }
                return flagToReturn;
            }
        }
        #endregion

        #region NavigationService Methods
        public bool NavigateForward( out WorkspaceViewItem newView ) {
            bool flagToReturn = false;
            // This placeholder only satisfies definite assignment, because the processor call
            // overwrites newView; on a false result callers should not use it.
            newView = new WorkspaceViewItem();
            if ( m_context.GetViewAfterView( this.CurrentWorkspaceViewItem.ViewId, out newView ) ) {
                // The setter fires CurrentWorkspaceViewItemChanged before CurrentTime is updated,
                // so handlers run while CurrentTime still holds the previous view's time.
                this.CurrentWorkspaceViewItem = newView;
                this.CurrentTime = CurrentWorkspaceViewItem.DateCreated;
                flagToReturn = true;
            }
            return flagToReturn;
        }

        public bool NavigateBack( out WorkspaceViewItem newView ) {
            bool flagToReturn = false;
            newView = new WorkspaceViewItem();
            // Follows the same sequence as NavigateForward, but steps to the view before the
            // current one.
            if ( m_context.GetViewBeforeView( this.CurrentWorkspaceViewItem.ViewId, out newView ) ) {
                this.CurrentWorkspaceViewItem = newView;
                this.CurrentTime = CurrentWorkspaceViewItem.DateCreated;
                flagToReturn = true;
            }
            return flagToReturn;
        }
        #endregion
    }
}
