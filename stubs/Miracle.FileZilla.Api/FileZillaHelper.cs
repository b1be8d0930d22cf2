// Stand-in for the package Miracle.FileZilla.Api, which the registry does not serve: the admin interface of a
// FileZilla FTP server, a Windows server program that is not rebuilt here. Only the members that 016 CloudHelper
// calls; every call that would reach the server reports that no server is reachable.
using System;

namespace Miracle.FileZilla.Api
{
    /// <summary>
    /// Three-valued setting of a user account on the server.
    /// </summary>
    public enum TriState
    {
        False = 0,
        True = 1,
        Default = 2
    }

    /// <summary>
    /// Manages the user accounts of a FileZilla server through its admin interface.
    /// </summary>
    public class FileZillaHelper
    {
        /// <summary>
        /// Address of the server's admin interface.
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// Password of the server's admin interface.
        /// </summary>
        public string ServerPassword { get; set; }

        /// <summary>
        /// The user account worked on.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password of <see cref="UserName"/>.
        /// </summary>
        public string UserPassword { get; set; }

        public bool UserExists(string userName)
        {
            throw NotReachable();
        }

        public void ChangePassword(string userName, string password)
        {
            throw NotReachable();
        }

        public void AddUser(string dir, TriState useVirtualPath, bool enabled, string Comment)
        {
            throw NotReachable();
        }

        public void ReloadConfig()
        {
            throw NotReachable();
        }

        private InvalidOperationException NotReachable()
        {
            return new InvalidOperationException("No FileZilla server admin interface is reachable at '" + Ip + "'.");
        }
    }
}
