/*
 * Holds one persona's rights on one entity as plain settable values with no checks between them.
 * Every right starts false and both ids start as Guid.Empty, so a new instance grants nothing and
 * names no entity or persona until the caller sets them.
 */
using System;


namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class StorageEntityACL
    {
        #region Constructors/Destructors

        public StorageEntityACL()
        {
        }
        #endregion

        #region Properties

        Guid m_entityId = Guid.Empty;
        public Guid EntityId 
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }

        Guid m_personaId = Guid.Empty;
        public Guid PersonaId
        {
            get { return m_personaId; }
            set { m_personaId = value; }
        }

        bool m_canRead = false;
        public bool CanRead
        {
            get { return m_canRead; }
            set { m_canRead = value; }
        }

        bool m_canRename = false;
        public bool CanRename
        {
            get { return m_canRename; }
            set { m_canRename = value; }
        }

        bool m_canAddTriples = false;
        public bool CanAddTriples
        {
            get { return m_canAddTriples; }
            set { m_canAddTriples = value; }
        }

        /// <summary>
        /// CanSeeTriples, CanAddTriples and CanRead are set independently; nothing here makes one
        /// imply another.
        /// </summary>
        bool m_canSeeTriples = false;
        public bool CanSeeTriples
        {
            get { return m_canSeeTriples; }
            set { m_canSeeTriples = value; }
        }

        #endregion
    }
}
