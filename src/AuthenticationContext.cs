/*
 * Holds a login URL that is stored on each request by HttpContextUtility.
 */
namespace Moonlit.AspNetCore.Core
{
    public class AuthenticationContext
    {
        public string LoginUrl { get; set; }
    }
}
