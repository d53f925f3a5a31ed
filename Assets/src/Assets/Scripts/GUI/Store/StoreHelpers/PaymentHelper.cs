/*
 * Holds one purchase record (item, currency, receipt, amount) whose binary layout subclasses
 * extend by appending fields, and persists lists of records in PlayerPrefs. SaveList writes a
 * count followed by each record's bytes, Save stores them as Base64 text under one key, and
 * LoadList reverses this through Load and DeserializeList. Both list methods catch every exception
 * and only log a warning, so a failed save is silent to callers and a failed load yields an empty
 * list.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using LegendaryLibrary;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.GUI.Store.StoreHelpers {
    public class PaymentHelper {
        #region Member Variables

        public string ItemID;
        public string Currency;
        public string Receipt;
        public float Amount;

        private string _saveFileName = "userpayments.json";
        private PanLog _log = new PanLog("Payment Helper", DebugLevels.Error);

        #endregion

        public PaymentHelper() {
        }

        public PaymentHelper(ByteStream bs) {
            Deserialize(bs);
        }

        #region Methods

        /// <summary>
        /// Returns an AndroidPaymentHelper typed as the base class in every case, since there is no
        /// branch on platform.
        /// </summary>
        public static PaymentHelper Initialize() {
            var message = new AndroidPaymentHelper();

            return message;
        }

        //*------------------------------------------------------------------------------
        public virtual byte[] Serialize() {
            // This field order defines the prefix that every subclass writes first, and
            // Deserialize must read the fields in the same order.
            var bytestream = new ByteStream();

            bytestream.AddString(ItemID);
            bytestream.AddString(Currency);
            bytestream.AddString(Receipt);

            bytestream.AddFloat(Amount);

            return bytestream.ToArray();
        }

        //*------------------------------------------------------------------------------
        public virtual void Deserialize(ByteStream bs) {
            ItemID = bs.GetString();
            Currency = bs.GetString();
            Receipt = bs.GetString();

            Amount = bs.GetFloat();
        }

        #region Save and Load methods

        //*------------------------------------------------------------------------------
        public byte[] SerializeList(List<PaymentHelper> paymentHelperList) {
            var bytestream = new ByteStream();

            // The count goes first so DeserializeList knows how many records follow, because the
            // records carry no type tag.
            bytestream.AddInt32(paymentHelperList.Count);

            foreach (var paymentHelper in paymentHelperList) {
                bytestream.AddBytes(paymentHelper.Serialize());
            }

            return bytestream.ToArray();
        }

        //*------------------------------------------------------------------------------
        public List<PaymentHelper> DeserializeList(ByteStream bs) {
            var helperList = new List<PaymentHelper>();

            var count = bs.GetInt32();

            // Every record is read as an AndroidPaymentHelper, which also consumes a Signature
            // string after the base fields, so each saved entry must have that layout.
            for (var i = 0; i < count; i++) {
                //deserialized as Android PhH
                helperList.Add(new AndroidPaymentHelper(bs));
            }

            return helperList;
        }

        //*------------------------------------------------------------------------------
        public void SaveList(List<PaymentHelper> list) {
            try {
                _log.Write("PaymentHelper.cs > Saving list", string.Empty);
                Save(SerializeList(list));
            }
            catch (Exception e) {
                _log.Warning("PaymentHelper.cs > Error in Saving list", string.Empty);
            }
        }

        //*------------------------------------------------------------------------------
        public List<PaymentHelper> LoadList() {
            try {
                _log.Write("PaymentHelper.cs > Loading list", string.Empty);
                return DeserializeList(new ByteStream(Load(), false));
            }
            catch (Exception e) {
                _log.Warning("PaymentHelper.cs > Error in Loading list", string.Empty);
                // A missing key never reaches this path, because Load then returns an empty
                // serialized list; errors such as malformed Base64 land here instead.
                return new List<PaymentHelper>();
            }
            
        }
        //*------------------------------------------------------------------------------
        public void Save(byte[] bytes) {
            _log.Write("PaymentHelper.cs > Saving list", string.Empty);
            var str = Convert.ToBase64String(bytes);
            var replacedWhitespace = str.Replace(" ", "+");

            //Checking if length is divisible by 4
            //If it's not, add remaining equal signs at the end of the base 64 string
            var remainder = replacedWhitespace.Length % 4;

            if (remainder > 0) {
                replacedWhitespace += new string('=', 4 - remainder);
            }

            // The key name ends in .json, but the value stored is Base64 text of the binary
            // layout.
            PlayerPrefs.SetString(_saveFileName, replacedWhitespace);
        }

        //*------------------------------------------------------------------------------
        public byte[] Load() {
            _log.Write("PaymentHelper.cs > Loading list > " + PlayerPrefs.HasKey(_saveFileName), string.Empty);
            if (!PlayerPrefs.HasKey(_saveFileName)) {
                // A missing key yields the bytes of an empty list, which is just a zero count, so
                // DeserializeList returns an empty list instead of failing.
                return SerializeList(new List<PaymentHelper>());
            }

            return Convert.FromBase64String(PlayerPrefs.GetString(_saveFileName));
        }

        #endregion
        #endregion
    }
}
