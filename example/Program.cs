/*
 * Hosts a small web API that reports the caller's IP address and signed-in name through
 * IRemoteAccessor. Each request is given an authentication context carrying a login URL before it
 * reaches the controllers.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Moonlit.AspNetCore.Core;
using Moonlit.AspNetCore.Core.Utilities;
using Moonlit.AspNetCore.Core.WebApi;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddHttpContextAccessor();
// Scoped, so each request gets an accessor reading that request's HttpContext through the accessor
// registered above.
builder.Services.AddScoped<IRemoteAccessor, AspNetCoreRemoteAccessor>();
builder.Services.AddControllers();
var app = builder.Build();
// Must run before the mapped controllers. Get reads this context's LoginUrl, and a context that
// was never set comes back null.
app.Use((context, next) =>
{
    context.SetAuthencationContext(new AuthenticationContext { LoginUrl = "/login" });
    return next(context);
});
app.MapControllers();
app.Run();

[ApiBase("api/remote")]
public class RemoteController : ControllerBase
{
    private readonly IRemoteAccessor _remoteAccessor;

    public RemoteController(IRemoteAccessor remoteAccessor)
    {
        _remoteAccessor = remoteAccessor;
    }

    [HttpGet]
    public object Get()
    {
        return new { _remoteAccessor.IpAddress, _remoteAccessor.Name, HttpContext.GetAuthencationContext().LoginUrl };
    }

    [HttpDelete]
    public IActionResult Delete()
    {
        return NoContent();
    }
}
