/*
 * Holds one purchasable product's store keys, prices and gift contents, and converts it to and
 * from a ByteStream in one fixed field order. Deserialize reads exactly what Serialize writes, so
 * the two methods must change together. The static dictionary helpers frame a map of products as a
 * count, then for each entry a key byte followed by the product's own bytes. On read, that key
 * byte decides whether an ExclusivePremiumProduct or a plain PremiumProduct is built.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryLibrary.Models.General.GameData
{
    public class PremiumProduct : IStreamable
    {
        public PremiumProduct()
        {
        }

        /// <summary>
        /// Fills every property from the stream's current position and leaves the stream just past
        /// this product.
        /// </summary>
        public PremiumProduct(ByteStream bs)
        {
            Deserialize(bs);
        }

        public PremiumProductType PremiumProductType { get; set; }
        public string ItemKeyApple { get; set; }
        public string ItemKeyGoogle { get; set; }
        public string ItemKeyFacebook { get; set; }
        public string URL { get; set; }
        public int ExtraCredits { get; set; }
        public float PriceInEUR { get; set; }
        public int Tier { get; set; }
        public Dictionary<string, float> FacebookPrices { get; set; }
        public List<Gift> Contents { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddByte((byte) PremiumProductType);
            bs.AddString(ItemKeyApple);
            bs.AddString(ItemKeyGoogle);
            bs.AddString(ItemKeyFacebook);
            bs.AddString(URL);
            bs.AddInt32(ExtraCredits);
            bs.AddFloat(PriceInEUR);
            bs.AddInt32(Tier);
            // A null price map is replaced by an empty one, so a count of 0 is written and the
            // reader gets an empty dictionary.
            if (FacebookPrices == null) FacebookPrices = new Dictionary<string, float>();
            bs.AddInt32(FacebookPrices.Count);
            foreach (var fp in FacebookPrices)
            {
                bs.AddString(fp.Key);
                bs.AddFloat(fp.Value);
            }
            
            
            // The count written here fixes how many gifts Deserialize reads back, each through the
            // Gift stream constructor.
            bs.AddInt32(Contents.Count);
            foreach (var item in Contents)
            {
                bs.AddBytes(item.Serialize());
            }
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // Both collections are rebuilt on every call, so entries from an earlier read never
            // carry over.
            FacebookPrices = new Dictionary<string, float>();
            Contents = new List<Gift>();
            
            PremiumProductType = (PremiumProductType) bs.GetByte();
            ItemKeyApple = bs.GetString();
            ItemKeyGoogle = bs.GetString();
            ItemKeyFacebook = bs.GetString();
            URL = bs.GetString();
            ExtraCredits = bs.GetInt32();
            PriceInEUR = bs.GetFloat();
            Tier = bs.GetInt32();
            
            
            var count = bs.GetInt32();
            for (var i = 0; i < count; i++)
            {
                // A price key repeated in the stream makes Dictionary.Add throw.
                FacebookPrices.Add(bs.GetString(), bs.GetFloat());
            }
            
            
            var len = bs.GetInt32();
            
            for (var i = 0; i < len; i++)
            {
                Contents.Add(new Gift(bs));
            }
        }


        public static Dictionary<PremiumProductType, PremiumProduct> DeserializeDictionary(ByteStream bs)
        {
            var dictLen = bs.GetInt32();
            var dict = new Dictionary<PremiumProductType, PremiumProduct>();
            for (var i = 0; i < dictLen; i++)
            {
                var key = (PremiumProductType) bs.GetByte();
                // The key byte chooses the type: a key of 101 reads an ExclusivePremiumProduct, a
                // key of 5 reads a plain PremiumProduct. The product then reads its own type byte
                // again, because Serialize writes PremiumProductType first.
                dict.Add(key, (byte) key >= 100
                    ? new ExclusivePremiumProduct(bs)
                    : new PremiumProduct(bs));
            }
            return dict;
        }

        public static byte[] SerializeDictionary(Dictionary<PremiumProductType, PremiumProduct> dictionary)
        {
            var bs = new ByteStream();
            bs.AddInt32(dictionary.Count);
            foreach (var kvp in dictionary)
            {
                bs.AddByte((byte) kvp.Key);
                // Must use the same 100 threshold as DeserializeDictionary. A value stored under a
                // key of 100 or more must be an ExclusivePremiumProduct, or the cast throws.
                bs.AddBytes((byte) kvp.Key >= 100
                    ? ((ExclusivePremiumProduct) kvp.Value).Serialize()
                    : kvp.Value.Serialize());
            }
            return bs.ToArray();
        }
    }
}
