/*
 * Contract for logging a user in and reading the current user's ID.
 */
using System;

namespace CaldeDor.Authentication
{
    public interface ILoginService
    {
        Guid CurrentUserID { get; }
        LoginStatus Login(string username, string password);
    }
}
