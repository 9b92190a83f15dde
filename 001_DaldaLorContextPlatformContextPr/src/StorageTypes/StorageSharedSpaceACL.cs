/*
 * Holds one persona's rights in one shared space as plain settable values. Both ids start as
 * Guid.Empty and every flag starts false, so a fresh instance grants nothing until the caller sets
 * it.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class StorageSharedSpaceACL
    {
        #region Constructors/Destructors

        public StorageSharedSpaceACL()
        {
        }
        #endregion

        #region Properties

        Guid m_sharedSpaceId = Guid.Empty;
        public Guid SharedSpaceId
        {
            get { return m_sharedSpaceId; }
            set { m_sharedSpaceId = value; }
        }
        Guid m_personaId = Guid.Empty;
        public Guid PersonaId
        {
            get { return m_personaId; }
            set { m_personaId = value; }
        }

        /// <summary>
        /// IsOwner is stored separately from CanRead and CanWrite; nothing here makes ownership
        /// imply either right.
        /// </summary>
        bool m_isOwner = false;
        public bool IsOwner
        {
            get { return m_isOwner; }
            set { m_isOwner = value; }
        }

        bool m_canRead = false;
        public bool CanRead
        {
            get { return m_canRead; }
            set { m_canRead = value; }
        }

        bool m_canWrite = false;
        public bool CanWrite
        {
            get { return m_canWrite; }
            set { m_canWrite = value; }
        }

        #endregion
    }
}
