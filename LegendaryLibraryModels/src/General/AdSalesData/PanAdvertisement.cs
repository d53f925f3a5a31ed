/*
 * Stores each ad type's serving rules as maps from a value to the dependencies that get it, plus
 * the providers and the list of dependencies whose paying users still see interstitials. Every
 * getter scans one rule through GetValue or Matches, so a dependency counts as listed when both
 * its language and device type equal a listed entry. Serialize and Deserialize walk the fields in
 * one fixed order and hand the nested lists and dictionaries to PanProvider and PanDependency
 * helpers. SerializeDictionary and DeserializeDictionary wrap several advertisements keyed by ad
 * type.
 */
using System.Collections.Generic;
using System.Linq;

namespace LegendaryLibrary.Models.General.AdSalesData
{
    /// <summary>
    /// The serving rules of one ad type. Each rule maps a value to the dependencies it is for, the
    /// same way PanProvider.Priority maps a priority to its dependencies; a customer whose
    /// dependency is in no list gets 0, which switches that rule off.
    /// </summary>
    public class PanAdvertisement : IStreamable
    {
        /// <summary>
        /// Empty collections let every getter run before rules are loaded: each int getter then
        /// returns 0 and GetInterstitialIsShownToPaidUser returns false.
        /// </summary>
        public PanAdvertisement()
        {
            Providers = new List<PanProvider>();
            InterstitialMinRequiredUserLevel = new Dictionary<int, List<PanDependency>>();
            InterstitialMinRequiredLevelsPerSession = new Dictionary<int, List<PanDependency>>();
            InterstitialFrequency = new Dictionary<int, List<PanDependency>>();
            InterstitialShownToPaidUser = new List<PanDependency>();
            VideoCooldown = new Dictionary<int, List<PanDependency>>();
            VideoMinRequiredUserLevel = new Dictionary<int, List<PanDependency>>();
        }

        /// <summary>
        /// Reads from the stream's current position and leaves it just past this advertisement,
        /// which DeserializeDictionary relies on to read the next pair.
        /// </summary>
        public PanAdvertisement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public List<PanProvider> Providers { get; set; }
        public Dictionary<int, List<PanDependency>> InterstitialMinRequiredUserLevel { get; set; }
        public Dictionary<int, List<PanDependency>> InterstitialMinRequiredLevelsPerSession { get; set; }
        public Dictionary<int, List<PanDependency>> InterstitialFrequency { get; set; }
        /// <summary>
        /// The dependencies whose paying users are still shown interstitials.
        /// </summary>
        public List<PanDependency> InterstitialShownToPaidUser { get; set; }
        /// <summary>
        /// Seconds between two videos.
        /// </summary>
        public Dictionary<int, List<PanDependency>> VideoCooldown { get; set; }
        public Dictionary<int, List<PanDependency>> VideoMinRequiredUserLevel { get; set; }

        public int GetInterstitialMinRequiredUserLevel(PanDependency dependency)
        {
            return GetValue(InterstitialMinRequiredUserLevel, dependency);
        }

        public int GetInterstitialMinRequiredLevelsPerSession(PanDependency dependency)
        {
            return GetValue(InterstitialMinRequiredLevelsPerSession, dependency);
        }

        public int GetInterstitialFrequency(PanDependency dependency)
        {
            return GetValue(InterstitialFrequency, dependency);
        }

        /// <summary>
        /// An empty InterstitialShownToPaidUser list gives false for every dependency.
        /// </summary>
        public bool GetInterstitialIsShownToPaidUser(PanDependency dependency)
        {
            return InterstitialShownToPaidUser.Any(d => Matches(d, dependency));
        }

        public int GetVideoCooldown(PanDependency dependency)
        {
            return GetValue(VideoCooldown, dependency);
        }

        public int GetVideoMinRequiredUserLevel(PanDependency dependency)
        {
            return GetValue(VideoMinRequiredUserLevel, dependency);
        }

        /// <summary>
        /// The providers that have a priority for this dependency, the lowest priority number
        /// first. A provider with none for it is left out.
        /// </summary>
        public List<PanProvider> GetProvidersOrderedByPriority(PanDependency dependency)
        {
            // Where keeps a provider when any of its priority lists matches; OrderBy then sorts by
            // the matching key, and ties keep the Providers order. Example: A {2: [en/phone]}, B
            // {1: [en/phone]}, C {1: [de/tablet]} for en/phone gives B, A, and C is dropped.
            return Providers.Where(p => p.Priority.Any(pair => pair.Value.Any(d => Matches(d, dependency))))
                            .OrderBy(p => GetValue(p.Priority, dependency))
                            .ToList();
        }

        /// <summary>
        /// Returns the key of the first matching pair in the dictionary's enumeration order, so a
        /// dependency listed under two keys gets whichever comes first. Example: {5: [en/phone],
        /// 10: [de/tablet]} gives 10 for de/tablet and 0 for fr/phone.
        /// </summary>
        private static int GetValue(Dictionary<int, List<PanDependency>> rule, PanDependency dependency)
        {
            foreach (var pair in rule)
            {
                if (pair.Value.Any(d => Matches(d, dependency)))
                    return pair.Key;
            }
            return 0;
        }

        private static bool Matches(PanDependency a, PanDependency b)
        {
            // String == compares ordinally and case-sensitively, so "en" and "EN" do not match;
            // two null languages do.
            return a.Language == b.Language && a.DeviceType == b.DeviceType;
        }

        public byte[] Serialize()
        {
            // The write order must equal Deserialize's read order field by field, since nothing in
            // the bytes names a field.
            var bs = new ByteStream();
            bs.AddBytes(PanProvider.SerializeList(Providers));
            bs.AddBytes(PanProvider.SerializeDictionary(InterstitialMinRequiredUserLevel));
            bs.AddBytes(PanProvider.SerializeDictionary(InterstitialMinRequiredLevelsPerSession));
            bs.AddBytes(PanProvider.SerializeDictionary(InterstitialFrequency));
            bs.AddBytes(PanDependency.SerializeList(InterstitialShownToPaidUser));
            bs.AddBytes(PanProvider.SerializeDictionary(VideoCooldown));
            bs.AddBytes(PanProvider.SerializeDictionary(VideoMinRequiredUserLevel));
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            Providers = PanProvider.DeserializeList(bs);
            InterstitialMinRequiredUserLevel = PanProvider.DeserializeDictionary(bs);
            InterstitialMinRequiredLevelsPerSession = PanProvider.DeserializeDictionary(bs);
            InterstitialFrequency = PanProvider.DeserializeDictionary(bs);
            InterstitialShownToPaidUser = PanDependency.DeserializeList(bs);
            VideoCooldown = PanProvider.DeserializeDictionary(bs);
            VideoMinRequiredUserLevel = PanProvider.DeserializeDictionary(bs);
        }

        /// <summary>
        /// A count, then for each ad type its byte followed by the rules.
        /// </summary>
        public static byte[] SerializeDictionary(Dictionary<AdTypes, PanAdvertisement> dictionary)
        {
            var bs = new ByteStream();
            // The Int32 count comes first so DeserializeDictionary knows how many ad type and
            // rules pairs to read; an empty dictionary writes only 0.
            bs.AddInt32(dictionary.Count);
            foreach (var pair in dictionary)
            {
                bs.AddByte((byte)pair.Key);
                bs.AddBytes(pair.Value.Serialize());
            }
            return bs.ToArray();
        }

        public static Dictionary<AdTypes, PanAdvertisement> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<AdTypes, PanAdvertisement>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                // Dictionary.Add throws ArgumentException if the same ad type byte appears twice
                // in the stream.
                dictionary.Add((AdTypes)bs.GetByte(), new PanAdvertisement(bs));
            }
            return dictionary;
        }
    }
}
