/*
 * Loads the list of enabled feature flag names from the API service once, then answers lookups
 * against that list.
 */
using My.AppMain.Services;

namespace My.AppMain.Infrastructure;
public class FlagContainer
{
    public string[] Flags { get; set; } = new string[] { };
}
public class FeatureFlags
{
    public static async Task<FeatureFlags> InitializeAsync(IAPIService _apiService)
    {
        FeatureFlags oReturn = new FeatureFlags();
        oReturn.FlagContainer = await _apiService.FeatureFlags();
        return oReturn;
    }
    FlagContainer FlagContainer = new();
    public List<string> AllEnabledFlags { get { return FlagContainer.Flags.ToList(); } }
    /// <summary>
    /// Exact, case-sensitive match; an empty container answers false.
    /// </summary>
    public bool FlagEnabled(string flagName)
    {
        return FlagContainer.Flags.Contains(flagName);
    }
}
