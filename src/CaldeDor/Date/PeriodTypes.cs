/*
 * Named date periods that clients can choose, serialized as a data contract, with human-readable
 * text attached to each member.
 */
using CaldeDor.Attributes;
using System.Runtime.Serialization;

namespace CaldeDor.Date
{
    /// <summary>
    /// Each member carries both a display label and EnumMember, so the same set serves both the
    /// user interface and service messages.
    /// </summary>
    [DataContract(Namespace = GlobalConstants.DefaultNamespace)]
    public enum PeriodTypes
    {
        [DisplayName("Today"), EnumMember]
        Today,
        [DisplayName("Yesterday"), EnumMember]
        Yesterday,
        [DisplayName("This Month"), EnumMember]
        ThisMonth,
        [DisplayName("Last Month"), EnumMember]
        LastMonth,
        [DisplayName("Last Year"), EnumMember]
        LastYear,
        /// <summary>
        /// TTLM and TTLY take their readable text from the attribute, not from the member name.
        /// </summary>
        [DisplayName("This Time Last Month"), EnumMember]
        TTLM,
        [DisplayName("This Time Last Year"), EnumMember]
        TTLY,
        /// <summary>
        /// Custom is the member for a period that none of the fixed ones covers.
        /// </summary>
        [DisplayName("Custom"), EnumMember]
        Custom
    }
}
