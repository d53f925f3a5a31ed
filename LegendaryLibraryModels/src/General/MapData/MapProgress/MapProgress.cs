/*
 * Keeps map progress as two maps. The first holds item-id lists keyed by an Int32. The second is a
 * three-level map from map type to map mode to reward tier, ending in a reward status. Serialize
 * writes the drop-item block and then the continent-reward block, and Deserialize reads them in
 * that order through the static helpers. Every level of nesting is written as a count followed by
 * its entries, so a reader learns each size before it reads the contents.
 */
using System;
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.MapData.MapProgress
{
    public class MapProgress : IStreamable
    {
        /// <summary>
        /// These are public fields rather than properties, and Deserialize replaces both of them
        /// wholesale.
        /// </summary>
        public Dictionary<int, List<int>> DropItems;
        public Dictionary<MapTypes, Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>>
            ContinentRewards;

        public MapProgress(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddBytes(SerializeDropItemsDictionary(DropItems));
            bs.AddBytes(SerializeContinentRewardsDictionary(ContinentRewards));

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            DropItems = DeserializeDropItemsDictionary(bs);
            ContinentRewards = DeserializeContinentRewardsDictionary(bs);
        }

        public static byte[] SerializeDropItemsDictionary(Dictionary<int, List<int>> dropItemsDictionary)
        {
            var bs = new ByteStream();
            // For {3: [10, 11]} this writes the Int32 values 1, 3, 2, 10 and 11: the map count,
            // the key, the list length, then the items.
            bs.AddInt32(dropItemsDictionary.Count);
            foreach (var kvp in dropItemsDictionary)
            {
                bs.AddInt32(kvp.Key);
                bs.AddInt32(kvp.Value.Count);
                foreach (var item in kvp.Value)
                {
                    bs.AddInt32(item);
                }
            }
            return bs.ToArray();
        }

        public static Dictionary<int, List<int>> DeserializeDropItemsDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<int, List<int>>();
            var length = bs.GetInt32();
            for (var i = 0; i < length; i++)
            {
                var key = bs.GetInt32();
                var list = new List<int>();
                var length2 = bs.GetInt32();
                for (var j = 0; j < length2; j++)
                {
                    list.Add(bs.GetInt32());
                }
                // The list is filled before it is added. A key repeated in the stream makes Add
                // throw.
                dictionary.Add(key, list);
            }
            return dictionary;
        }

        // Serialize continent rewards
        public static byte[] SerializeContinentRewardsDictionary(Dictionary<MapTypes,
                Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>>
            continentRewardsDictionary)
        {
            var bs = new ByteStream();
            // Keys at each level are written as one byte each, so MapTypes, MapModes and
            // ContinentRewardTier values must fit in a byte to round-trip.
            bs.AddInt32(continentRewardsDictionary.Count);
            foreach (var mapTypeKvp in continentRewardsDictionary)
            {
                bs.AddByte((byte) mapTypeKvp.Key);
                bs.AddInt32(mapTypeKvp.Value.Count);
                foreach (var mapModeKvp in mapTypeKvp.Value)
                {
                    bs.AddByte((byte) mapModeKvp.Key);
                    bs.AddInt32(mapModeKvp.Value.Count);
                    foreach (var tierKvp in mapModeKvp.Value)
                    {
                        bs.AddByte((byte) tierKvp.Key);
                        // Each status writes its own reward and claim bytes. The reader must
                        // consume exactly those bytes before it reaches the next tier byte.
                        bs.AddBytes(tierKvp.Value.Serialize());
                    }
                }
            }
            return bs.ToArray();
        }

        public static Dictionary<MapTypes, Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>>
            DeserializeContinentRewardsDictionary(ByteStream bs)
        {
            var dictionary =
                new Dictionary<MapTypes, Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>>();
            var length = bs.GetInt32();
            for (var i = 0; i < length; i++)
            {
                var key = (MapTypes) bs.GetByte();
                var innerDictionary = new Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>();
                var innerLength = bs.GetInt32();
                for (var j = 0; j < innerLength; j++)
                {
                    var mapMode = (MapModes) bs.GetByte();
                    var innerInnerDictionary = new Dictionary<ContinentRewardTier, InGameRewardStatus>();
                    var innerInnerLength = bs.GetInt32();
                    for (var k = 0; k < innerInnerLength; k++)
                    {
                        // The tier byte comes right before its status block, which matches the
                        // write side one entry at a time.
                        var contRewardTier = (ContinentRewardTier) bs.GetByte();
                        innerInnerDictionary.Add(contRewardTier, new InGameRewardStatus(bs));
                    }
                    innerDictionary.Add(mapMode, innerInnerDictionary);
                }
                dictionary.Add(key, innerDictionary);
            }
            return dictionary;
        }
    }
}
