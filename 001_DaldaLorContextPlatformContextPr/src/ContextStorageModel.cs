/*
 * Builds URI strings that identify files and information entities, either locally for the current
 * user or inside a shared space. The local variants read the current persona's user name from an
 * IdentityManager held by each instance, using an empty name when none is found, and hand the work
 * to ContextStorageModelHelper. The shared-space variants build the address here: they title-case
 * the name, drop its spaces and join it with the ids onto a fixed base.
 */
using System;
using System.Data.Linq;
using System.IO;
using System.Globalization;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using DaldaLor.ContextPlatform.Ontology;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public class ContextStorageModel
    {
        #region Helpers

        public string GenerateLocalUriForFile(string filePath, Guid containerId)
        {
            string localUri = string.Empty;

            //Get Username
            string userName = "";
            // Get the current persona
            StoragePersona storagePersona = new StoragePersona();
            // GetCurrentPersona fills the out value and reports success. On false the user name
            // stays empty, and the empty name is still passed to the helper.
            if (m_identityManager.GetCurrentPersona(out storagePersona))
            {
                userName = storagePersona.UserName;
            }

            localUri = ContextStorageModelHelper.GenerateLocalUriForFile(filePath, userName, containerId);
            return localUri;
        }

        public string GenerateSharedSpaceUriForFile(string filePath, Guid sharedSpaceId, Guid containerId)
        {
            string sharedSpaceUri = "";

            string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string fileExtension = System.IO.Path.GetExtension(filePath);
            CultureInfo cultureInfo = new CultureInfo("en-US");

            TextInfo textInfo = cultureInfo.TextInfo;
            // en-US title casing raises each word's first letter and lowers the rest, but leaves
            // fully upper-case words alone. "my report" becomes "My Report", while "NASA notes"
            // becomes "NASA Notes".
            string formattedFileName = textInfo.ToTitleCase(fileNameWithoutExtension);

            string displayNameWithoutSpaces = formattedFileName.Replace(" ", string.Empty);

            // Example: "C:\docs\my report.docx" gives .../Files/{containerId}/MyReport.docx, and
            // the Guids appear in their default hyphenated lowercase form. A file with no
            // extension simply ends at the name.
            string uri = "http://sharedspaces.example/" + sharedSpaceId.ToString() + "/Files/" + containerId.ToString() + "/" + displayNameWithoutSpaces + fileExtension;
            sharedSpaceUri = uri;
            return sharedSpaceUri;
        }

        public string GenerateLocalUriForInformationEntity(string displayName, Guid entityId)
        {
            string localUri = string.Empty;

            //Get Username
            string userName = "";
            // Get the current persona
            StoragePersona storagePersona = new StoragePersona();
            if (m_identityManager.GetCurrentPersona(out storagePersona))
            {
                userName = storagePersona.UserName;
            }

            localUri = ContextStorageModelHelper.GenerateLocalUriForInformationEntity(displayName, userName, entityId);
            return localUri;
        }

        public string GenerateSharedSpaceUriForInformationEntity(string displayName, Guid sharedSpaceId, Guid entityId)
        {
            string sharedSpaceUri = "";
            CultureInfo cultureInfo = new CultureInfo("en-US");
            TextInfo textInfo = cultureInfo.TextInfo;
            // A null displayName makes ToTitleCase throw ArgumentNullException before any URI is
            // built.
            string formattedDisplayName = textInfo.ToTitleCase(displayName);

            string displayNameWithoutSpaces = formattedDisplayName.Replace(" ", string.Empty);

            // Get Username
            string userName = "";
            // Get the current persona
            StoragePersona storagePersona = new StoragePersona();
            if (m_identityManager.GetCurrentPersona(out storagePersona))
            {
                userName = storagePersona.UserName;
            }

            string uri = "http://sharedspaces.example/" + sharedSpaceId.ToString() + "/Entities/" + entityId.ToString() + "/" + displayNameWithoutSpaces;
            sharedSpaceUri = uri;
            return sharedSpaceUri;
        }
        #endregion

        #region Variables

        /// <summary>
        /// Created along with the model and shared by the three methods that look up the current
        /// persona.
        /// </summary>
        private IdentityManager m_identityManager = new IdentityManager();

        #endregion
    }
}
