/*
 * Describes the caller: the client's IP address and signed-in name.
 */
namespace Moonlit.AspNetCore.Core
{
    public interface IRemoteAccessor
    {
        string IpAddress { get; }

        string Name { get; }
    }
}
