/*
 * Routes a controller by the given template and, acting as a result filter on it, rewrites a 204
 * status after the result has run.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Moonlit.AspNetCore.Core.WebApi
{
    public class ApiBaseAttribute : RouteAttribute, IResultFilter
    {
        public ApiBaseAttribute(string template) : base(template)
        {
        }

        /// <summary>
        /// Intentionally empty, because the status check needs the status the result has already
        /// set.
        /// </summary>
        public void OnResultExecuting(ResultExecutingContext context)
        {
        }

        public void OnResultExecuted(ResultExecutedContext context)
        {
            if (context.HttpContext.Response.StatusCode == StatusCodes.Status204NoContent)
            {
                context.HttpContext.Response.StatusCode = StatusCodes.Status200OK;
            }
        }
    }
}
