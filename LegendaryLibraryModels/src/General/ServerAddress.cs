/*
 * Holds a server's address string and its TCP, UDP and WSS port numbers. It is read from a
 * ByteStream on construction, and Serialize writes it back as the string followed by three Int32
 * ports in that fixed order.
 */
using System.Linq;
using System.Text;

namespace LegendaryLibrary.Models.General
{
    public class ServerAddress : IStreamable
    {
        public string IPAddress { get; set; }
        public int TCPPort { get; set; }
        public int UDPPort { get; set; }
        public int WSSPort { get; set; }

        public ServerAddress(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize() 
        {
            ByteStream bs = new ByteStream();

            bs.AddString(this.IPAddress);
            bs.AddInt32(this.TCPPort); 
            bs.AddInt32(this.UDPPort);
            bs.AddInt32(WSSPort);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.IPAddress = bs.GetString();
            this.TCPPort = bs.GetInt32();
            this.UDPPort = bs.GetInt32();
            this.WSSPort = bs.GetInt32();
        }
    }
}
