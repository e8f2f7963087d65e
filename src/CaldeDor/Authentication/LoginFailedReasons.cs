/*
 * Reasons a login can fail, sent as a data contract in the shared namespace so both ends of a
 * service call agree on the names.
 */
using System.Runtime.Serialization;

namespace CaldeDor.Authentication
{
    [DataContract(Namespace = GlobalConstants.DefaultNamespace)]
    public enum LoginFailedReasons
    {
        /// <summary>
        /// None comes first, so it is the enum's default value of zero.
        /// </summary>
        [EnumMember]
        None,
        [EnumMember]
        InvalidUsernameOrPassword,
        [EnumMember]
        OutOfLicense,
        [EnumMember]
        OldVersion,
        [EnumMember]
        UnknownError,
        [EnumMember]
        DatabaseNotDefined,
        [EnumMember]
        UserNotExists,
        [EnumMember]
        InActiveUser,
        [EnumMember]
        InvalidPackage,
        [EnumMember]
        DatabaseNotAccessable,
     	/// <summary>
     	/// A new member also needs EnumMember, or the data contract serializer will reject it.
     	/// </summary>
     	[EnumMember]
        DatabaseLowVersion,
     	[EnumMember]
        DatabaseHighVersion
    }
}
