/*
 * Holds a unit's combat stats as thirteen floats. Serialize always writes all thirteen.
 * Deserialize reads the first eight, then uses the stream's FileVersion to decide how many of the
 * rest the stream holds.
 */
using System.Linq;

namespace LegendaryLibrary.Models.General
{
    public class Stat : IStreamable
    {
        /// <summary>
        /// Leaves every stat at zero.
        /// </summary>
        public Stat() { }
        public Stat(ByteStream bs)
        {
            Deserialize(bs);
        }

        public float HitPoints { get; set; }
        public float MinDamage { get; set; }
        public float MaxDamage { get; set; }
        public float AttackSpeed { get; set; }
        public float AttackRange { get; set; }
        public float Armor { get; set; }
        public float Aggro { get; set; }
        public float MovementSpeed { get; set; }
        public float CriticalChance { get; set; }
        public float CriticalMultipler { get; set; }
        public float Dodge { get; set; }
        public float MeleeResist { get; set; }
        public float RangedResist { get; set; }

        /// <summary>
        /// Writes all thirteen values whatever the version, which matches the layout read when
        /// FileVersion is 1.
        /// </summary>
        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddFloat(this.HitPoints);
            bs.AddFloat(this.MinDamage);
            bs.AddFloat(this.MaxDamage);
            bs.AddFloat(this.AttackSpeed);
            bs.AddFloat(this.AttackRange);
            bs.AddFloat(this.Armor);
            bs.AddFloat(this.Aggro);
            bs.AddFloat(this.MovementSpeed);
            bs.AddFloat(this.CriticalChance);
            bs.AddFloat(this.CriticalMultipler);
            bs.AddFloat(Dodge);
            bs.AddFloat(MeleeResist);
            bs.AddFloat(RangedResist);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.HitPoints = bs.GetFloat();
            this.MinDamage = bs.GetFloat();
            this.MaxDamage = bs.GetFloat();
            this.AttackSpeed = bs.GetFloat();
            this.AttackRange = bs.GetFloat();
            this.Armor = bs.GetFloat();
            this.Aggro = bs.GetFloat();
            this.MovementSpeed = bs.GetFloat();
            // Example: a version 0 stream holds eight floats, so reading stops after
            // MovementSpeed. The two critical values are set to zero, while Dodge, MeleeResist and
            // RangedResist keep their current values, which are zero on a new object. A version 1
            // stream holds all thirteen in Serialize's order. Any other FileVersion reads nothing
            // after MovementSpeed.
            switch (bs.FileVersion)
            {
                case 0:
                    CriticalChance = 0;
                    CriticalMultipler = 0;
                    break;
                case 1:
                    this.CriticalChance = bs.GetFloat();
                    this.CriticalMultipler = bs.GetFloat();
                    this.Dodge = bs.GetFloat();
                    this.MeleeResist = bs.GetFloat();
                    this.RangedResist = bs.GetFloat();
                    break;
            }

        }
    }
}
