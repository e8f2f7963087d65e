/*
 * Declares one awaitable hub call taking a group and a parameter string.
 */
using System.Threading.Tasks;

namespace CaldeDor.Services.SignalR
{
    public interface IJoinHub
    {
        Task Join(string group, string parameters);
    }
}
