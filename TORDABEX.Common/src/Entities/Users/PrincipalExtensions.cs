/*
 * Extension helpers for IPrincipal that build permission codes and cast to the project's
 * GenericPrincipal.
 */
using System.Security.Principal;

namespace TORDABEX.Common.Entities.Users
{
    public static class PrincipalExtensions
    {
        public static bool IsInRole(this IPrincipal principal, string code, AccessType accessType)
        {
            // The access type is appended through its string form, separated by an underscore.
            var finalCode = code + "_" + accessType;

            return principal.IsInRole(finalCode);
        }

        public static GenericPrincipal AsGenericPrincipal(this IPrincipal principal)
        {
            // A direct cast, so any other IPrincipal throws InvalidCastException.
            return (GenericPrincipal)principal;
        }
    }
}
