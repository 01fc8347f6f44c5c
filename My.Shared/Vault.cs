// Digital vault (CymeTia / LS) DTOs: the CymeTia user link, vault files and folders, sharing,
// people, and the LS document check.

using System.ComponentModel.DataAnnotations;
using My.Shared.Infrastructure;
using My.Shared.Models;

namespace My.Shared.Models
{
    /// <summary>The portal user's link to their CymeTia (LS) account (cached).</summary>
    public class CymeTiaUser
    {
        public string NorrivanUserName { get; set; }
        public string AgencyId { get; set; }
        public bool IsJaltabex { get; set; }
        public bool IsEGAuthorized { get; set; }
        public LSAccessToken LsAccessToken { get; set; }
    }

    /// <summary>The CymeTia access token; LSSubject is the user's CymeTia id.</summary>
    public class LSAccessToken
    {
        public string LSSubject { get; set; }
    }

    /// <summary>A person an item is shared with (also an entry of the saved recipients list).</summary>
    public class VaultItemShare
    {
        public Guid ExternalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public ItemShareTypes ShareType { get; set; }
    }

    /// <summary>Body of AddItemShare / UpdateItemShare.</summary>
    public class AddItemShareRequest
    {
        public string CymeTiaId { get; set; }
        public string NORRIVANClientId { get; set; }
        public Guid ItemExternalId { get; set; }
        public Guid RecipientExternalId { get; set; }
        public Guid ItemShareExternalId { get; set; }
        public string ShareType { get; set; }
    }

    /// <summary>Body of AddPeople.</summary>
    public class AddPeopleRequest
    {
        public string CymeTiaId { get; set; }
        public string NORRIVANClientId { get; set; }
        public PeopleDetails PeopleDetails { get; set; }
    }

    /// <summary>A saved person (the add-person form model and the AddPeople result).</summary>
    public class PeopleDetails
    {
        public Guid ExternalId { get; set; }

        [StringLength(50, ErrorMessage = "First name cannot be longer than 50 characters.")]
        public string FirstName { get; set; }

        [StringLength(50, ErrorMessage = "Last name cannot be longer than 50 characters.")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "Email address is required.")]
        [EmailAddress(ErrorMessage = "Please enter a valid email address.")]
        public string Email { get; set; }

        [Required(ErrorMessage = "Please select your relationship with this person.")]
        public UserRelationshipTypes? RelationshipType { get; set; }
    }
}

namespace My.Shared.Infrastructure
{
    /// <summary>A vault file or folder.</summary>
    public class VaultItem
    {
        public ulong? Id { get; set; }
        public Guid ExternalId { get; set; }
        public ulong? ParentItemId { get; set; }
        public ItemTypes ItemTypeId { get; set; }
        public string Name { get; set; }
        public string OriginalName { get; set; }
        public string Description { get; set; }
        public ItemCategoryTypes? Category { get; set; }
        public string Location { get; set; }
        public string Instruction { get; set; }
        public bool IsCollaborationEnabled { get; set; }
        public bool IsImmediateRelease { get; set; }
        public string CreatorName { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<VaultItemShare> ItemShares { get; set; } = new List<VaultItemShare>();

        /// <summary>UI state: whether the details panel is open.</summary>
        public bool ShowDetails { get; set; }

        public bool IsFolder() => ItemTypeId == ItemTypes.FOLDER;

        /// <summary>The extension of the uploaded file, upper case without the dot (e.g. "PDF").</summary>
        public string FileExtension()
        {
            string extension = Path.GetExtension(string.IsNullOrEmpty(OriginalName) ? Name : OriginalName);
            return string.IsNullOrEmpty(extension) ? string.Empty : extension.TrimStart('.').ToUpperInvariant();
        }

        /// <summary>The Font Awesome icon class for the item (used with fa-regular).</summary>
        public string IconCSSClass()
        {
            if (IsFolder())
            {
                return "fa-folder";
            }

            return FileExtension() switch
            {
                "PDF" => "fa-file-pdf",
                "DOC" or "DOCX" or "ODT" => "fa-file-word",
                "XLS" or "XLSX" or "CSV" or "ODS" => "fa-file-excel",
                "PPT" or "PPTX" or "ODP" => "fa-file-powerpoint",
                "JPG" or "JPEG" or "PNG" or "GIF" or "BMP" or "TIF" or "TIFF" or "HEIC" or "WEBP" or "SVG" => "fa-file-image",
                "MP4" or "MOV" or "AVI" or "WMV" or "MKV" => "fa-file-video",
                "MP3" or "WAV" or "M4A" or "AAC" => "fa-file-audio",
                "ZIP" or "RAR" or "7Z" or "GZ" => "fa-file-zipper",
                "TXT" or "RTF" => "fa-file-lines",
                _ => "fa-file"
            };
        }

        /// <summary>How long ago the item was added, e.g. "3 days ago"; older than 30 days gives the date.</summary>
        public string CreatedAtSinceFormat()
        {
            DateTime now = CreatedAt.Kind == DateTimeKind.Utc ? DateTime.UtcNow : DateTime.Now;
            TimeSpan since = now - CreatedAt;

            if (since.TotalMinutes < 1)
            {
                return "Just now";
            }
            if (since.TotalHours < 1)
            {
                return Ago((int)since.TotalMinutes, "minute");
            }
            if (since.TotalDays < 1)
            {
                return Ago((int)since.TotalHours, "hour");
            }
            if (since.TotalDays < 30)
            {
                return Ago((int)since.TotalDays, "day");
            }
            return CreatedAt.ToString("MM/dd/yyyy");
        }

        private static string Ago(int count, string unit) => $"{count} {unit}{(count == 1 ? "" : "s")} ago";

        /// <summary>An editable copy of this item for UpdateVaultItem, on behalf of the CymeTia user lsid.</summary>
        public VaultItemDetails ToVaultItemDetails(string lsid)
        {
            return new VaultItemDetails
            {
                ExternalId = ExternalId,
                LoggedInUserId = lsid,
                ParentItemId = ParentItemId,
                Name = Name,
                Description = Description,
                Category = Category,
                Location = Location,
                Instruction = Instruction,
                IsCollaborationEnabled = IsCollaborationEnabled,
                IsImmediateRelease = IsImmediateRelease
            };
        }
    }

    /// <summary>The editable fields of a vault item (the file/folder forms' model, body of UpdateVaultItem).</summary>
    public class VaultItemDetails
    {
        /// <summary>The item being updated.</summary>
        public Guid ExternalId { get; set; }
        public string LoggedInUserId { get; set; }
        public ulong? ParentItemId { get; set; }

        [Required(ErrorMessage = "Name is required.")]
        public string Name { get; set; }

        public string Description { get; set; }
        public ItemCategoryTypes? Category { get; set; }
        public string Location { get; set; }
        public string Instruction { get; set; }
        public bool IsCollaborationEnabled { get; set; }
        public bool IsImmediateRelease { get; set; }
    }

    /// <summary>Body of DeleteItemShare; also the share being edited in the access list.</summary>
    public class ItemShareRequest
    {
        public Guid ItemExternalId { get; set; }
        public Guid ItemShareExternalId { get; set; }
        public Guid RecipientExternalId { get; set; }
        public string ShareType { get; set; }
    }

    /// <summary>Vault item kinds; the lower-cased name is the multipart "type" field ("file", "folder").</summary>
    public enum ItemTypes
    {
        FILE = 1,
        FOLDER = 2
    }

    /// <summary>File categories; names are shown title-cased with underscores as spaces.</summary>
    public enum ItemCategoryTypes
    {
        FINANCIAL,
        INSURANCE,
        LEGAL,
        MEDICAL,
        PERSONAL,
        PROPERTY,
        TAX_RETURN,
        OTHER
    }

    /// <summary>When a recipient gets access: after the release event, or immediately.</summary>
    public enum ItemShareTypes
    {
        EVENT,
        IMMEDIATE
    }

    /// <summary>
    /// Every relationship a vault recipient can have. The first members mirror
    /// PersonalUserRelationshipTypes, name for name.
    /// </summary>
    public enum UserRelationshipTypes
    {
        SPOUSE,
        PARTNER,
        CHILD,
        PARENT,
        SIBLING,
        GRANDCHILD,
        GRANDPARENT,
        EXTENDED_FAMILY,
        FRIEND,
        OTHER,
        ATTORNEY,
        ACCOUNTANT,
        FINANCIAL_ADVISOR,
        INSURANCE_AGENT,
        EXECUTOR,
        TRUSTEE
    }

    /// <summary>
    /// The relationships offered when adding a person; each name must also exist in
    /// UserRelationshipTypes, because the chosen name is parsed into that type.
    /// </summary>
    public enum PersonalUserRelationshipTypes
    {
        SPOUSE,
        PARTNER,
        CHILD,
        PARENT,
        SIBLING,
        GRANDCHILD,
        GRANDPARENT,
        EXTENDED_FAMILY,
        FRIEND,
        OTHER
    }

    /// <summary>Which LS documents the client has (AvailableLSDocuments, cached).</summary>
    public class ClientDocumentLS
    {
        public bool NewDocuments { get; set; }
        public List<ClientDocument> ClientDocuments { get; set; }
    }

    public class ClientDocument
    {
        public List<PolicyDocument> PolicyDocuments { get; set; }
    }

    public class PolicyDocument
    {
        public string DocId { get; set; }
    }
}
