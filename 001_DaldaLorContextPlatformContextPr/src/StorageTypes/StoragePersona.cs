/*
 * Carries one stored person record: its identifier, display and user names, identity URI, password
 * value, related entity identifier and thumbnail bytes.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class StoragePersona
    {
        public Guid PersonaId { get; set; }
        public String DisplayName { get; set; }
        public String IdentityUri { get; set; }
        public String Password { get; set; }
        public Guid RelatedEntityId { get; set; }
        public byte[] Thumbnail { get; set; }
        public String UserName { get; set; }
    }
}
