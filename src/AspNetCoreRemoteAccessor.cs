/*
 * Resolves the calling client's IP address and user name from the current request, read through
 * the injected HTTP context accessor. The IP address is taken from the first X-Forwarded-For
 * entry, then from X-Real-IP, and then from the connection's remote address.
 */
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Security.Claims;

namespace Moonlit.AspNetCore.Core
{
    public class AspNetCoreRemoteAccessor : IRemoteAccessor
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public AspNetCoreRemoteAccessor(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public string IpAddress
        {
            get
            {
                string[] forwardeds = null;
                if (_httpContextAccessor.HttpContext.Request.Headers.TryGetValue("X-Forwarded-For", out var fowardeValue))
                {
                    forwardeds = fowardeValue.ToString().Split(',').Select(x => x.Trim()).ToArray();
                }

                string realip = null;
                if (_httpContextAccessor.HttpContext.Request.Headers.TryGetValue("X-Real-IP", out var realipValue))
                {
                    realip = realipValue.ToString();
                }

                if (forwardeds!=null && forwardeds.Any())
                {
                    return forwardeds.First();
                }

                // X-Real-IP is used only when X-Forwarded-For is absent or empty; the result is
                // null when no remote address is known either.
                return realip ?? _httpContextAccessor.HttpContext.Connection.RemoteIpAddress?.ToString();
            }
        }

        public string Name
        {
            get
            {
                // Null when there is no user or identity.
                return _httpContextAccessor.HttpContext.User?.Identity?.Name;
            }
        }
    }
}
