/*
 * Maps the current Windows account (or, under Mono, the Unix user) to a stored persona and back,
 * through one LINQ to SQL context. The account's owner SID, as a string, keys a link row whose
 * PersonaId matches a persona's UserId. GetCurrentPersona follows that chain,
 * RelateCurrentPersonaWithItem uses it to set the persona's related item, and SetCurrentPersona
 * writes a new persona plus its link row. Failed saves return false rather than throwing.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data.Linq;


namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    class IdentityManager
    {
        /// <summary>
        /// Every query and SubmitChanges in this class goes through this one context, so pending
        /// changes from one method are saved by the next submit in any other.
        /// </summary>
        private SemanticTSDataContext m_dataContext;

        /// <summary>
        /// Lets a caller share its context, so these methods see entities that caller already
        /// tracks.
        /// </summary>
        internal IdentityManager(SemanticTSDataContext dataContext)
        {
            m_dataContext = dataContext;
        }

        /// <summary>
        /// Creates a context of its own, separate from any other caller's.
        /// </summary>
        internal IdentityManager()
        {
            m_dataContext = new SemanticTSDataContext();
        }

        /// <summary>
        /// Finds the current account's persona again by its UserId and sets RelatedItemId; returns
        /// false if no persona matches or the save throws.
        /// </summary>
        internal bool RelateCurrentPersonaWithItem(Guid entityId)
        {
            bool result = false;

            DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona stPersona;
            stPersona = new DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona();

            if (GetCurrentPersona(out stPersona))
            {
                // stPersona.PersonaId holds the persona's UserId, copied there by
                // ToStoragePersona.
                var lst = from p in m_dataContext.DataContext.Personas where p.UserId == stPersona.PersonaId select p;
                var lstpersona = lst.ToList();

                if (lstpersona.Count > 0)
                {
                    //attach item id:
                    var persona = lstpersona.First();
                    persona.RelatedItemId = entityId;
                    try
                    {
                        m_dataContext.DataContext.SubmitChanges();
                        result = true;
                    }
                    catch
                    {

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true and fills persona only when both the link row and its persona exist;
        /// otherwise persona is an empty StoragePersona. With several matches the first is used.
        /// </summary>
        internal bool GetCurrentPersona(out DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona persona)
        {
            bool result = false;
            persona = new DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona();

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            SecurityIdentifier sid = identity.OwnerSid();

            var lst = from p in m_dataContext.DataContext.PersonasToWindowsIdentities where p.SID == sid.ToString() select p;

            var lstpwId = lst.ToList();
            if (lstpwId.Count > 0)
            {
                var pwId = lstpwId.First();

                var lstpId = from p1 in m_dataContext.DataContext.Personas where p1.UserId == pwId.PersonaId select p1;

                //get persona:
                var lstp = lstpId.ToList();
                if (lstp.Count > 0)
                {
                    //Storage type:
                    persona = lstp.First().ToStoragePersona();
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// personaId is assigned before any save, so the caller gets the new id even when false is
        /// returned.
        /// </summary>
        internal bool SetCurrentPersona(string identityUri, string userName, string password, out Guid personaId)
        {
            bool result = false;

            Persona persona = new Persona();
            personaId = Guid.NewGuid();

            persona.IdentityUri = identityUri;
            // only a salted hash of the password is stored
            byte[] salt = new byte[16];
            // Stored as base64 of the 16-byte salt, a colon, then base64 of 32 PBKDF2 bytes from
            // 10000 iterations; checking a password means splitting on the colon and deriving
            // again with that salt.
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
            using (var hash = new Rfc2898DeriveBytes(password, salt, 10000))
                persona.Password = Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash.GetBytes(32));
            persona.UserId = personaId; /*new id*/
            persona.UserName = userName;
            persona.DisplayName = ShellHelper.GetUserDisplayName();

            m_dataContext.DataContext.Personas.InsertOnSubmit(persona);

            try
            {
                // The persona is saved before its link row; if the second save throws, the persona
                // row stays stored with no link, and GetCurrentPersona will not find it.
                m_dataContext.DataContext.SubmitChanges();

                //Attach:
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                SecurityIdentifier sid = identity.OwnerSid();

                PersonasToWindowsIdentity pwId = new PersonasToWindowsIdentity();
                pwId.PersonaToWindowsIdentityId = Guid.NewGuid();
                pwId.PersonaId = personaId;
                pwId.SID = sid.ToString();

                m_dataContext.DataContext.PersonasToWindowsIdentities.InsertOnSubmit(pwId);

                try
                {
                    m_dataContext.DataContext.SubmitChanges();
                    result = true;
                }
                catch
                {

                }


            }
            catch
            {
                //failed:
            }


            return result;

        }


    }

    public static class SecurityExtensions
    {
        /// <summary>
        /// The identity's owner SID. Mono on Unix has no Windows SIDs: there the owner is the Unix user, whose SID is
        /// S-1-22-1-uid, the uid being the identity's token.
        /// </summary>
        public static SecurityIdentifier OwnerSid(this WindowsIdentity identity)
        {
            try
            {
                return identity.Owner;
            }
            catch (NotImplementedException)
            {
                return new SecurityIdentifier("S-1-22-1-" + identity.Token.ToInt64());
            }
        }

        /// <summary>
        /// A null RelatedItemId becomes Guid.Empty, so callers cannot tell a missing item from an
        /// empty id.
        /// </summary>
        public static DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona ToStoragePersona(this Persona persona)
        {
            DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona result;

            result = new DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes.StoragePersona();

            result.DisplayName = persona.DisplayName;
            result.IdentityUri = persona.IdentityUri;
            result.PersonaId = persona.UserId;
            result.UserName = persona.UserName;
            
            if (persona.RelatedItemId.HasValue)
                result.RelatedEntityId = persona.RelatedItemId.Value;
            else
                result.RelatedEntityId=Guid.Empty;

            return result;

        }
    }


}
