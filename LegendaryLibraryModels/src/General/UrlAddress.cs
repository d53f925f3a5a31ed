/*
 * Holds the master server address and ten service URLs for one client environment, and moves them
 * to and from a ByteStream. Deserialize reads the nested ServerAddress first and then the strings
 * in the exact order Serialize writes them, so both lists must change together.
 * DeserializeDictionary reads a count-prefixed table that maps each environment to its own set.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General {
    public class UrlAddress : IStreamable
    {
        /// <summary>
        /// The only constructor reads the fields from the stream and advances it past them.
        /// DeserializeDictionary relies on this to read entries back to back.
        /// </summary>
        public UrlAddress(ByteStream bs)
        {
            this.Deserialize(bs);
        }

        public ServerAddress MasterServer { get; set; }
        public string GiftServerUrl { get; set; }
        public string SendPrivateGiftExtension { get; set; }
        public string GetDailyReceiverListExtension { get; set; }
        public string RequestPrivateGiftExtension { get; set; }
        public string OpenGraphUrl { get; set; }
        public string OpenGraphPaymentUrl { get; set; }
        public string NotificationServerUrl { get; set; }
        public string ChatServerUrl { get; set; }
        public string AssetBundleUrl { get; set; }
        public string IPToCountryCodeLookupUrl { get; set; }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            // MasterServer must be set before this call, since its own Serialize supplies the
            // first bytes.
            bs.AddBytes(this.MasterServer.Serialize());
            bs.AddString(this.GiftServerUrl);
            bs.AddString(this.SendPrivateGiftExtension);
            bs.AddString(this.GetDailyReceiverListExtension);
            bs.AddString(this.RequestPrivateGiftExtension);
            bs.AddString(this.OpenGraphUrl);
            bs.AddString(this.OpenGraphPaymentUrl);
            bs.AddString(this.NotificationServerUrl);
            bs.AddString(this.ChatServerUrl);
            bs.AddString(this.AssetBundleUrl);
            bs.AddString(this.IPToCountryCodeLookupUrl);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.MasterServer = new ServerAddress(bs);
            this.GiftServerUrl = bs.GetString();
            this.SendPrivateGiftExtension = bs.GetString();
            this.GetDailyReceiverListExtension = bs.GetString();
            this.RequestPrivateGiftExtension = bs.GetString();
            this.OpenGraphUrl = bs.GetString();
            this.OpenGraphPaymentUrl = bs.GetString();
            this.NotificationServerUrl = bs.GetString();
            this.ChatServerUrl = bs.GetString();
            this.AssetBundleUrl = bs.GetString();
            this.IPToCountryCodeLookupUrl = bs.GetString();
        }

        /// <summary>
        /// Expects an Int32 entry count, then for each entry one byte holding the ClientEnvironment
        /// followed by that entry's UrlAddress fields. A count of 0 or less gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<ClientEnvironment, UrlAddress> DeserializeDictionary(ByteStream bs)
        {
            Dictionary<ClientEnvironment, UrlAddress> dic = new Dictionary<ClientEnvironment, UrlAddress>();
            int c = bs.GetInt32();
            for (int i = 0; i < c; i++) {
                ClientEnvironment ce = (ClientEnvironment)bs.GetByte();
                // Add throws ArgumentException if an environment byte repeats, so the data may
                // hold each environment only once.
                dic.Add(ce, new UrlAddress(bs));
            }
            return dic;
        }
    }
}
