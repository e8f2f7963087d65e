namespace CaldeDor.Authentication
{
    /// <summary>
    /// Represents the result of a login attempt
    /// </summary>
    public partial class LoginStatus
    {
        /// <summary>
        /// The reason why the login failed.
        /// </summary>
        public LoginFailedReasons FailedReason { get; set; }

        /// <summary>
        /// The detailed reson for login failed.
        /// </summary>
        public string ErrorMessage { get; set; }
    }

}
