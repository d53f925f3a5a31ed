/*
 * Maps each premium product type to a set of named true/false flags. The map is written as a
 * count, then for each type a type byte, an inner count and string/boolean pairs, and Deserialize
 * reads the same layout back.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.GameData
{
    public class ProductEligibleChecklist : IStreamable
    {
        public ProductEligibleChecklist()
        {
        }

        public ProductEligibleChecklist(ByteStream bs)
        {
            Deserialize(bs);
        }

        public Dictionary<PremiumProductType, Dictionary<string, bool>> CheckList { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            // A null map is replaced with an empty one, so the count written is 0.
            if(CheckList == null) CheckList = new Dictionary<PremiumProductType, Dictionary<string, bool>>();
            bs.AddInt32(CheckList.Count);
            foreach (var kvp in CheckList)
            {
                bs.AddByte((byte) kvp.Key);
                bs.AddInt32(kvp.Value.Count);

                foreach (var kvp2 in kvp.Value)
                {
                    bs.AddString(kvp2.Key);
                    bs.AddBoolean(kvp2.Value);
                }
            }
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            var count = bs.GetInt32();
            CheckList = new Dictionary<PremiumProductType, Dictionary<string, bool>>();
            for (var i = 0; i < count; i++)
            {
                var productType = (PremiumProductType) bs.GetByte();
                // The inner map is added before its entries are read. A product type repeated in
                // the stream makes Add throw.
                CheckList.Add(productType, new Dictionary<string, bool>());

                var length = bs.GetInt32();
                for (var j = 0; j < length; j++)
                {
                    var key = bs.GetString();
                    var value = bs.GetBoolean();
                    CheckList[productType].Add(key, value);
                }
            }
        }
    }
}
