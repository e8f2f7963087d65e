using System;
using System.Net;

namespace CaldeDor.Authentication
{
	/// <summary>
	/// LoginStatus indicates whether a user has been successfully authenticated.
	/// The primary properties of LoginStatus are:
	/// <ul>
	/// <li><see cref="CaldeDor.Authentication.LoginStatus.Success"/> - indicates
	/// whether a user has been successfully authenticated</li>
	/// <li><see cref="CaldeDor.Authentication.LoginStatus.UserID"/> - the record ID
	/// of the authenticated user</li>
	/// <li><see cref="CaldeDor.Authentication.LoginStatus.FullName"/> - the full name
	/// of the authenticated user</li>
	/// <li><see cref="CaldeDor.Authentication.LoginStatus.Message"/> - any message
	/// which should be displayed to a user, particularly if the authentication fails or
	/// they have been successfully authenticated, but are logging into a system for the first
	/// time</li>
	/// </ul>
	/// </summary>
	public partial class LoginStatus
	{
		/// <summary>
		/// Gets or sets a value indicating whether the login was successful.
		/// </summary>
		/// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
		public bool Success { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the user.
		/// </summary>
		/// <value>
		/// The identifier of the user.
		/// </value>
		public Guid UserID { get; set; }

		/// <summary>
		/// The name of the person
		/// </summary>
		/// <value>The fullname.</value>
		public string FullName { get; set; }

		/// <summary>
		/// Reason why login was or wasn't successfull.
		/// </summary>
		/// <value>The message.</value>
		public string Message { get; set; }

        /// <summary>
        /// A collection of cookies.
        /// </summary>
        public CookieCollection Cookies { get; set; }
	}
}
