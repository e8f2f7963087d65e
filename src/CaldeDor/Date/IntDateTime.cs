/*
 * Packs a DateTime into two integers for a data contract: Date as the digits yyyyMMdd and Time as
 * HHmmss. 09:05:07 becomes 90507, losing its leading zero. Milliseconds are dropped, and only the
 * Kind is kept alongside.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeDor.Date
{
    [DataContract(Namespace = "ws.tradesite.example", Name = "IntDateTime")]
    public class IntDateTime
    {
        [DataMember]
        public int Date { get; set; }

        [DataMember]
        public int Time { get; set; }

        [DataMember]
        public DateTimeKind Kind { get; set; }

        public IntDateTime()
        {
        }

        public IntDateTime(DateTime dateTime)
        {
            Date = Convert.ToInt32(dateTime.ToString("yyyyMMdd"));
            Time = Convert.ToInt32(dateTime.ToString("HHmmss"));
            Kind = dateTime.Kind;
        }

        public override string ToString()
        {
            return string.Concat("Date: ", Date, " Time: ", Time);
        }
    }
}
