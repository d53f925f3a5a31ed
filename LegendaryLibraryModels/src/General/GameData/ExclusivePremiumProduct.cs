/*
 * Extends PremiumProduct by appending an Int32, two DateTime values and a string after the base
 * layout. Serialize and Deserialize both handle the base part first, so the field order must stay
 * the same in both methods.
 */
using System;

namespace LegendaryLibrary.Models.General.GameData
{
    public class ExclusivePremiumProduct : PremiumProduct
    {
        public ExclusivePremiumProduct(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int ValidBeforeRegistrationDays { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ExclusiveProductID { get; set; }

        /// <summary>
        /// Hides the base method with new. A call through a PremiumProduct reference writes only
        /// the base fields.
        /// </summary>
        new public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddInt32(ValidBeforeRegistrationDays);
            bs.AddDateTime(StartDate);
            bs.AddDateTime(EndDate);
            bs.AddString(ExclusiveProductID);
            return bs.ToArray();
        }

        new public void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            ValidBeforeRegistrationDays = bs.GetInt32();
            StartDate = bs.GetDateTime();
            EndDate = bs.GetDateTime();
            ExclusiveProductID = bs.GetString();
        }
    }
}
