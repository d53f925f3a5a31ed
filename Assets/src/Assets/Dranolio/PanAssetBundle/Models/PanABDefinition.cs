/*
 * Stores an asset bundle's name, version and file size and turns them into bytes and back through
 * a ByteStream, one at a time or as a string-keyed dictionary. Serialize and Deserialize use the
 * same field order: name, then version, then file size. AssetDefinitions is not written.
 */
using LegendaryLibrary;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Dranolio.PanAssetBundle.Models
{
    /// <summary>
    /// Model to keep definitions of Asset Bundles
    /// </summary>
    [Serializable]
    public class PanABDefinition
    {
        public string ABName;

        public PanAssetDefinition[] AssetDefinitions;

        public int Version = 1;
        /// <summary>
        /// A value of -1 means the size is unknown. PanABPackage.GetTotalFileSize returns -1 if any
        /// definition still has it.
        /// </summary>
        public int FileSize = -1;

        #region Constructors

        public PanABDefinition()
        {

        }

        /// <summary>
        /// Reads the next name, version and size from the stream. DeserializeDictionary relies on
        /// this to read entries one after another.
        /// </summary>
        public PanABDefinition(ByteStream bs)
        {
            Deserialize(bs);
        }
        #endregion

        #region Serialization methods

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddString(ABName);
            bs.AddInt32(Version);
            bs.AddInt32(FileSize);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            ABName = bs.GetString();
            Version = bs.GetInt32();
            FileSize = bs.GetInt32();
        }

        public static byte[] SerializeDictionary(Dictionary<string, PanABDefinition> dictionary)
        {
            ByteStream bs = new ByteStream();
            // The count comes first so DeserializeDictionary knows how many key and value pairs to
            // read.
            bs.AddInt32(dictionary.Count);
            foreach (KeyValuePair<string, PanABDefinition> pair in dictionary)
            {
                bs.AddString(pair.Key);
                bs.AddBytes(pair.Value.Serialize());
            }
            return bs.ToArray();
        }

        public static Dictionary<string, PanABDefinition> DeserializeDictionary(ByteStream bs)
        {
            Dictionary<string, PanABDefinition> dictionary = new Dictionary<string, PanABDefinition>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                // The key is read before the definition, matching the write order. Dictionary.Add
                // throws if a key appears twice.
                dictionary.Add(bs.GetString(), new PanABDefinition(bs));
            }
            return dictionary;
        }
        #endregion

    }
}
