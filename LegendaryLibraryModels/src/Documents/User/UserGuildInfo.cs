/*
 * Stores a player's guild membership as an id, a name, a rank and a join time. Serialize writes
 * these four values in that order, and the stream constructor reads them back in the same order.
 */
using System;
using System.Linq;
using System.Text;
using LegendaryLibrary.Models.Documents.Guild;

namespace LegendaryLibrary.Models.Documents.User {
   public  class UserGuildInfo:IStreamable {
       /// <summary>
       /// These defaults are what UserData.Serialize stores when a profile has no guild info.
       /// </summary>
       public UserGuildInfo() {
           GuildID = "";
           GuildName = "";
           GuildRank = GuildRanks.Peon;
           JoinedAt = DateTime.UtcNow;
       }

       public UserGuildInfo(ByteStream bs) {
           this.Deserialize(bs);
       }

       public string GuildID { get; set; }
       public string GuildName { get; set; }
       public GuildRanks GuildRank { get; set; }
       public DateTime JoinedAt { get; set; }

       public byte[] Serialize() {
           var bs = new ByteStream();
           // Null strings are written as empty ones, so the id and name always reach the stream.
           bs.AddString(GuildID ?? "");
           bs.AddString(GuildName ?? "");
           // The rank takes one byte, which Deserialize casts back to GuildRanks.
           bs.AddByte( (byte)GuildRank);
           bs.AddDateTime(JoinedAt);
           return bs.ToArray(); 
       }

       public void Deserialize(ByteStream bs) {
           this.GuildID = bs.GetString();
           this.GuildName = bs.GetString();
           this.GuildRank = (GuildRanks)bs.GetByte();
           this.JoinedAt = bs.GetDateTime();
       }
    }
}
