/*
 * Holds one clipboard operation: the ids of the copied entities, the lowest point found in the
 * copied set, and the kind of action. The class is marked serializable, and each property reads or
 * writes its field directly, with no checks.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DaldaLor.ContextPlatform.Helpers
{
    /// <summary>
    /// This object is used by the Copy and Paste Commands
    /// </summary>
    [Serializable]
    public class DalviRiaDataObject
    {
        //class members
        private List<Guid> entitiesIds;
        private Point originalOffset;
        private ClipboardAction action;

        /// <summary>
        /// List of Guids in clipboard
        /// </summary>
        public List<Guid> EntitiesIds
        {
            // Returns the stored list itself, so a caller's changes to it change this object; a
            // null value is kept as given.
            get { return entitiesIds; }
            set { entitiesIds = value; }
        }

        /// <summary>
        /// Get/Set found lowest point within copied set.
        /// </summary>
        public Point OriginalOffset
        {
            get { return originalOffset; }
            set { originalOffset = value; }
        }

        /// <summary>
        /// Specify what type of action this "copy" is.  i.e. Copy, Cut, Duplicate, etc.
        /// </summary>
        public ClipboardAction Action
        {
            get { return action; }
            set { action = value; }
        }

    }
}
