// Stand-in for the Steam client library. Steam is never running here: the client is not valid
// and an encrypted app ticket request gives an empty ticket.
using System.Threading.Tasks;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid => false;
    }

    public static class SteamUser
    {
        public static Task<byte[]> RequestEncryptedAppTicketAsync() => Task.FromResult(new byte[0]);
    }
}
