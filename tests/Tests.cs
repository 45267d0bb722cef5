/*
 * Checks the ASP.NET Core helpers against DefaultHttpContext instances. It covers the IP and name
 * lookup in AspNetCoreRemoteAccessor and the per-request storage of the authentication context and
 * of keyed objects. An in-memory test server checks that an ApiBase-routed DELETE answers 200 OK.
 */
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Moonlit.AspNetCore.Core;
using Moonlit.AspNetCore.Core.Utilities;
using Moonlit.AspNetCore.Core.WebApi;
using Xunit;

namespace Moonlit.AspNetCore.Core.Tests
{
    /// <summary>
    /// Discovered through AddApplicationPart in the routing test; the attribute sets the path that
    /// test calls.
    /// </summary>
    [ApiBase("some/route")]
    public class EmptyController : ControllerBase
    {
        [HttpDelete]
        public IActionResult Delete()
        {
            return NoContent();
        }
    }

    public class Tests
    {
        /// <summary>
        /// Builds a fresh accessor on each call, so every assertion sees the headers as they stand
        /// at that moment.
        /// </summary>
        private static AspNetCoreRemoteAccessor Accessor(HttpContext context)
        {
            return new AspNetCoreRemoteAccessor(new HttpContextAccessor { HttpContext = context });
        }

        [Fact]
        public void IpAddressPrefersFirstForwardedThenRealIpThenConnection()
        {
            var context = new DefaultHttpContext();
            context.Connection.RemoteIpAddress = IPAddress.Parse("10.0.0.5");
            Assert.Equal("10.0.0.5", Accessor(context).IpAddress);
            context.Request.Headers["X-Real-IP"] = "10.0.0.9";
            Assert.Equal("10.0.0.9", Accessor(context).IpAddress);
            context.Request.Headers["X-Forwarded-For"] = " 10.0.0.1 , 10.0.0.2";
            Assert.Equal("10.0.0.1", Accessor(context).IpAddress);
        }

        [Fact]
        public void NameIsSignedInUsersName()
        {
            var context = new DefaultHttpContext();
            // No user is signed in yet, so Name is expected to be null.
            Assert.Null(Accessor(context).Name);
            context.User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "ann") }, "test"));
            Assert.Equal("ann", Accessor(context).Name);
        }

        [Fact]
        public void AuthencationContextIsKeptPerRequest()
        {
            var context = new DefaultHttpContext();
            Assert.Null(context.GetAuthencationContext());
            var authentication = new AuthenticationContext { LoginUrl = "/login" };
            context.SetAuthencationContext(authentication);
            Assert.Same(authentication, context.GetAuthencationContext());
        }

        [Fact]
        public void SingleObjectIsKeptByKey()
        {
            var context = new DefaultHttpContext();
            context.SetSingleObject("answer", 42);
            Assert.Equal(42, context.GetSingleObject<int>("answer"));
            // A missing key gives the type's default, 0 for int, rather than throwing.
            Assert.Equal(0, context.GetSingleObject<int>("absent"));
        }

        [Fact]
        public async Task ApiBaseRoutesAndTurnsNoContentIntoOk()
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseTestServer();
            // Adding the test assembly as a part is what lets EmptyController be found.
            builder.Services.AddControllers().AddApplicationPart(typeof(Tests).Assembly);
            await using var app = builder.Build();
            app.MapControllers();
            await app.StartAsync();
            var response = await app.GetTestClient().DeleteAsync("/some/route");
            // NoContent() normally yields 204, but this test expects 200.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }
    }
}
