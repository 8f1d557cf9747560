/*
 * Authentication schemes; Negotiate is 0, so it is the default.
 */
namespace TORDABEX.Common.Definitions
{
    public enum AuthenticationType
    {
        Negotiate = 0, Basic = 1
    }
}
