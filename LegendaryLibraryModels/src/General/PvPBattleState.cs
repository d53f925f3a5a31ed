/*
 * Reads and writes the state of a PvP battle as nested maps: the battle state maps a string key to
 * a team state, and each team state maps a character type to one hero's position, hit points and
 * type. Each class's constructor takes a ByteStream and fills the object from it at once.
 * Serialize writes the same fields in the same order that Deserialize reads them. Nested objects
 * are built straight from the shared stream, so each level must consume exactly the bytes its
 * writer produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General
{
    public class PvPBattleState : IStreamable
    {
        public Dictionary<string, PvPTeamState> PvpTeamStates { get; set; }

        /// <summary>
        /// The dictionary is created before Deserialize runs because Deserialize adds into the
        /// existing map rather than replacing it.
        /// </summary>
        public PvPBattleState(ByteStream bs)
        {
            PvpTeamStates = new Dictionary<string, PvPTeamState>();
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            // A null map is replaced by an empty one, so it is written as a count of zero.
            if (PvpTeamStates == null)
                PvpTeamStates = new Dictionary<string, PvPTeamState>();

            // Layout is an Int32 entry count, then for each entry the key string followed by that
            // team's bytes, which is the order Deserialize reads.
            bs.AddInt32(PvpTeamStates.Count);
            foreach (var item in PvpTeamStates)
            {
                bs.AddString(item.Key);
                bs.AddBytes(item.Value.Serialize());
            }

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                // Any exception while reading, duplicate keys included, is passed on to the caller.
                int entryCount = bs.GetInt32();

                for (int i = 0; i < entryCount; i++)
                {
                    PvpTeamStates.Add(bs.GetString(), new PvPTeamState(bs));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// This class represents state of hero in a PvP battle.
    /// </summary>
    public class PvPHeroState : IStreamable
    {
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float HitPoints { get; set; }
        public CharacterData.CharacterTypes CharacterType { get; set; }

        public PvPHeroState(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddFloat(this.PositionX);
            bs.AddFloat(this.PositionY);
            bs.AddFloat(this.HitPoints);
            bs.AddByte((byte)this.CharacterType);

            return bs.ToArray();
        }

        /// <summary>
        /// Reads three floats and then the type byte, the same order Serialize writes them.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            this.PositionX = bs.GetFloat();
            this.PositionY = bs.GetFloat();
            this.HitPoints = bs.GetFloat();
            this.CharacterType = (CharacterData.CharacterTypes)bs.GetByte();
        }
    }

    public class PvPTeamState : IStreamable
    {
        public Dictionary<CharacterData.CharacterTypes, PvPHeroState> PvPHeroStates { get; set; }

        public PvPTeamState(ByteStream bs)
        {
            PvPHeroStates = new Dictionary<CharacterData.CharacterTypes, PvPHeroState>();
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            if (PvPHeroStates == null)
                PvPHeroStates = new Dictionary<CharacterData.CharacterTypes, PvPHeroState>();

            bs.AddInt32(PvPHeroStates.Count);
            foreach(var kvp in PvPHeroStates)
            {
                // The key is written apart from the hero's own CharacterType, so the two can
                // differ. On reading, the key comes from this byte and not from the hero record.
                bs.AddByte((byte)kvp.Key);
                bs.AddBytes(kvp.Value.Serialize());
            }

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            int pvpHeroStateCount = bs.GetInt32();
            for (int i = 0; i < pvpHeroStateCount; i++)
            {
                // A count of zero or less reads no entries and leaves the map empty.
                PvPHeroStates.Add((CharacterTypes)bs.GetByte(), new PvPHeroState(bs));
            }
        }
    }
}
