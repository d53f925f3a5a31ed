/*
 * Bundles the game's configuration tables into one block that is read and written in a single pass
 * over a ByteStream. The tables are ads, stats, characters, enemies, wheel prizes, server
 * constants, premium products, special rewards, the experience table and chest rewards. Each part
 * is handed to its own type's serializer, and the parts follow one another in a fixed sequence.
 * Serialize and Deserialize must list the parts in the same order, and that order differs from the
 * order in which the properties are declared.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SpecialRewardBox;


namespace LegendaryLibrary.Models.General
{
    public class GameSettings : IStreamable
    {
        /// <summary>
        /// This is the only constructor, so a settings object is always built by reading a stream.
        /// </summary>
        public GameSettings(ByteStream bs)
        {
            Deserialize(bs);
        }

        public Dictionary<AdTypes, PanAdvertisement> AdSales { get; set; }
        public Stat BaseStats { get; set; }
        public int[] ExperienceTable { get; set; }
        public Stat UpgradeStats { get; set; }
        public Stat StatCoeffs { get; set; }
        public Dictionary<int, Character> Characters { get; set; }
        public Dictionary<int, Enemy> Enemies { get; set; }
        public Dictionary<int, WoFPrize> WoFPrizes { get; set; }
        public GameServerConstants GameServerConstants { get; set; }
        public Dictionary<PremiumProductType, PremiumProduct> PremiumProducts { get; set; }
        public List<SpecialRewardInfo> SpecialRewards { get; set; }
        public List<InGameRewardContent> YangsChestRewards { get; set; }

        public byte[] Serialize()
        {
            var allBs = new ByteStream();
            // The write order here is the wire format. It runs ads, three Stat blocks (base,
            // upgrade, coefficients), characters, enemies, prizes, constants, products, special
            // rewards, the experience table and chest rewards.
            allBs.AddBytes(PanAdvertisement.SerializeDictionary(AdSales));
            allBs.AddBytes(BaseStats.Serialize());
            allBs.AddBytes(UpgradeStats.Serialize());
            allBs.AddBytes(StatCoeffs.Serialize());
            allBs.AddBytes(Character.SerializeDictionary(Characters));
            allBs.AddBytes(Enemy.SerializeDictionary(Enemies));
            allBs.AddBytes(WoFPrize.SerializeDictionary(WoFPrizes));
            allBs.AddBytes(GameServerConstants.Serialize());
            allBs.AddBytes(PremiumProduct.SerializeDictionary(PremiumProducts));
            allBs.AddBytes(SpecialRewardInfo.SerializeList(SpecialRewards));
            // The experience table goes after the special rewards, not where it is declared,
            // because Deserialize reads it there. A table of 3 levels writes the count 3 and then
            // the three values.
            allBs.AddInt32(ExperienceTable.Length);
            for (var i = 0; i < ExperienceTable.Length; i++)
            {
                allBs.AddInt32(ExperienceTable[i]);
            }
            // Chest rewards are written as a count and then one reward at a time, and each is read
            // back with the InGameRewardContent stream constructor.
            allBs.AddInt32(YangsChestRewards.Count);
            for (var i = 0; i < YangsChestRewards.Count; i++)
            {
                allBs.AddBytes(YangsChestRewards[i].Serialize());
            }
            return allBs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // Any read failure is passed on to the caller, so a half-read settings block is
            // never returned as if it were complete.
            try
            {
                AdSales = PanAdvertisement.DeserializeDictionary(bs);
                BaseStats = new Stat(bs);
                UpgradeStats = new Stat(bs);
                StatCoeffs = new Stat(bs);
                Characters = Character.DeserializeDictionary(bs);
                Enemies = Enemy.DeserializeDictionary(bs);
                WoFPrizes = WoFPrize.DeserializeDictionary(bs);
                GameServerConstants = new GameServerConstants(bs);
                PremiumProducts = PremiumProduct.DeserializeDictionary(bs);
                SpecialRewards = SpecialRewardInfo.DeserializeList(bs);

                var expTableLength = bs.GetInt32();
                ExperienceTable = new int[expTableLength];
                for (var i = 0; i < expTableLength; i++)
                {
                    ExperienceTable[i] = bs.GetInt32();
                }
                var length = bs.GetInt32();
                YangsChestRewards = new List<InGameRewardContent>();
                for (var i = 0; i < length; i++)
                {
                    YangsChestRewards.Add(new InGameRewardContent(bs));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
