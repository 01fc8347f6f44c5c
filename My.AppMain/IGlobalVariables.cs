/*
 * Exposes read-only application settings: the current project and its name, several site and CDN
 * base URLs, and typed configuration objects such as ContactInfo and Banking.
 */
using My.Shared.Infrastructure;

namespace My.AppMain
{
    public interface IGlobalVariables
    {
        public string DotComRootDomainURL { get; }
        public WasmProject CurrentProject { get; }
        public string CurrentProjectName { get;  }
        public string SiteSwitchURL { get;}
        public string SiteURL { get; }   
        public string IFramesBaseURI { get; }
        public string AceURL { get; }
        public string FormCDNURL { get; }
        public string ImageCDNURL { get; }
        public ContactInfo ContactInfo { get; }
        public CorporateIdentity CorporateIdentity { get; }
        public DocusignPowerform DocusignPowerForm { get; }
        public CymeTia CymeTia { get; }
        public SAMConfiguration SAMConfiguration { get; }
        public Banking Banking { get; }
        
    }
}
