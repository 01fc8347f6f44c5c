/*
 * Holds an agency identifier, set by the constructor and read-only afterwards.
 */
namespace My.AppMain
{
    public class SAMConfiguration
    {
        public string AgencyID { get; }

        public SAMConfiguration(string agencyId)
        {
            AgencyID = agencyId;
        }
    }
}
