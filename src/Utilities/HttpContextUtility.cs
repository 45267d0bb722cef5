/*
 * Extension methods that store and read objects in a request's HttpContext.Items, so they live
 * only for that request. The authentication context uses one fixed key, while the generic pair
 * takes a key from the caller.
 */
using Microsoft.AspNetCore.Http;

namespace Moonlit.AspNetCore.Core.Utilities
{
    public static class HttpContextUtility
    {
        public static AuthenticationContext GetAuthencationContext(this HttpContext httpContext)
        {
            // The "as" cast yields null when the stored value is of another type.
            return httpContext.Items["__Authentication_Context"] as AuthenticationContext;
        }

        public static void SetAuthencationContext(this HttpContext httpContext, AuthenticationContext context)
        {
            httpContext.Items["__Authentication_Context"] = context;
        }

        public static void SetSingleObject<T>(this HttpContext httpContext, string key, T obj)
        {
            httpContext.Items[key] = obj;
        }

        public static T GetSingleObject<T>(this HttpContext httpContext, string key)
        {
            // A missing key returns default(T), but a stored value of an incompatible type makes
            // the cast throw.
            if (httpContext.Items.TryGetValue(key, out var obj))
                return (T)obj;

            return default;
        }
    }
}
