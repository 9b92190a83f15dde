/*
 * Holds one persona's access rights on one link label: ownership, read access and permission to
 * add links.
 */
using System;
using System.Security.Cryptography;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class LinkLabelACL
    {
        public Guid LinkLabelId { get; set; }
        public Guid PersonaId { get; set; }
        public bool IsOwner { get; set; }
        public bool CanRead { get; set; }
        public bool CanAddLinks { get; set; }
    }
}
