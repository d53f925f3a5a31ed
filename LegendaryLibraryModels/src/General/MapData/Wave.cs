using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.MapData
{
    public class Wave : IStreamable
    {
        /// <summary>
        /// Enemies are created with this order
        /// </summary>
        public int WaveId { get; set; }

        public List<WaveEnemy> Enemies { get; set; }

        /// <summary>
        /// If wave length passes this value, next wave will be created
        /// </summary>
        public float WaveLength { get; set; }

        public Wave()
        {
        }

        /// <summary>
        /// Pack this wave into a byte array
        /// </summary>
        public byte[] Serialize()
        {
            // Layout is WaveId, enemy count, each enemy's fields, then WaveLength. Deserialize
            // reads in exactly this order, so reordering here must be mirrored there.
            var bs = new ByteStream();
            bs.AddInt32(WaveId);
            bs.AddInt32(Enemies.Count);
            foreach (var enemy in Enemies)
            {
                // Enemy bytes are appended with no length prefix, so the reader relies on each
                // WaveEnemy consuming a fixed 13 bytes (three Int32 plus one byte).
                bs.AddBytes(enemy.Serialize());
            }
            bs.AddFloat(WaveLength);
            return bs.ToArray();
        }

        /// <summary>
        /// Unpack this wave from bytestream
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so no half-filled wave is returned.
            try
            {
                WaveId = bs.GetInt32();
                var c = bs.GetInt32();
                Enemies = new List<WaveEnemy>();
                for (var i = 0; i < c; i++)
                {
                    var enemy = new WaveEnemy();
                    enemy.Deserialize(bs);
                    Enemies.Add(enemy);
                }
                WaveLength = bs.GetFloat();
            }
            catch
            {
                throw;
            }
        }
    }

    public class WaveEnemy
    {
        public int EnemyId { get; set; }
        public byte Level { get; set; }
        public int Amount { get; set; }
        public int CreateAfter { get; set; }

        public WaveEnemy()
        {
        }

        /// <summary>
        /// Level is written last even though it is declared second; the read order in Deserialize
        /// matches this write order, not the property order.
        /// </summary>
        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddInt32(EnemyId);
            bs.AddInt32(Amount);
            bs.AddInt32(CreateAfter);
            bs.AddByte(Level);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                EnemyId = bs.GetInt32();
                Amount = bs.GetInt32();
                CreateAfter = bs.GetInt32();
                Level = bs.GetByte();
            }
            catch
            {
                throw;
            }
        }
    }
}
