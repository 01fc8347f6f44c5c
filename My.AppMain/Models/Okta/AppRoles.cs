/*
 * Holds the three role flags read from claims and derives cumulative roles, where admin implies
 * customer service and policyholder. Example: only DistinctCustomerService true gives
 * InRolePolicyholder and InRoleCustomerService true and InRoleApplicationAdmin false.
 */
namespace My.AppMain.Models.Okta;
public class AppRoles : IAppRoles
{
    public bool DistinctApplicationAdmin { get; set; }
    public bool DistinctCustomerService { get; set; }
    public bool DistinctPolicyholder { get; set; }
    public bool InRolePolicyholder { get { return DistinctPolicyholder || DistinctCustomerService || DistinctApplicationAdmin; } }
    public bool InRoleCustomerService { get { return DistinctCustomerService || DistinctApplicationAdmin; } }
    public bool InRoleApplicationAdmin { get { return DistinctApplicationAdmin; } }
}
