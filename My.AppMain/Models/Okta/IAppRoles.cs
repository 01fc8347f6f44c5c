/*
 * Role flags: three settable Distinct flags and three read-only InRole checks covering admin,
 * customer service and policyholder.
 */
namespace My.AppMain.Models.Okta
{
    public interface IAppRoles
    {
        bool DistinctApplicationAdmin { get; set; }
        bool DistinctCustomerService { get; set; }
        bool DistinctPolicyholder { get; set; }
        bool InRolePolicyholder { get; }
        bool InRoleCustomerService { get; }
        bool InRoleApplicationAdmin { get; }

    }
}
