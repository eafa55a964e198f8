/*
 * Implements ILicenseManager on Windows Mobile by keeping license state in a registry subkey under
 * the current user. The device owner name is hashed into a four-byte activation key. A serial is
 * accepted when it matches that key under one of the external TripleDES keys: Pro, Free, or a
 * subscription message that carries an end date. LoadState must run first: it derives the
 * activation key, decrypts the stored record with the internal key, and replays its serial through
 * SetSerialKey, which rewrites the record via StoreState and raises ChangedRegistrationInf. A
 * SystemState watcher re-derives the key and revalidates the serial whenever the owner name
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using LicenseManager.Interfaces;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;

namespace LicenseManager
{
    /// <summary>
    /// Calls that look read-only can still change state: TrialDaysCount can switch _state to
    /// Expired, and that changed state is what StoreState writes next.
    /// </summary>
    internal class LicenseManager:ILicenseManager
	{

        #region Fields
		/// <summary>
		/// Starting mode, kept until LoadState or SetSerialKey decides otherwise.
		/// </summary>
		protected LicenseMode _state =LicenseMode.Evaluation;
		protected DateTime startedUsedDateTime;
        protected DateTime _subscriptionEndDateTime=DateTime.MinValue;
        public DateTime SubscriptionEndDateTime { 
            get {
                return _subscriptionEndDateTime;
            } 
        }
        /// <summary>
        /// Length of the evaluation period in days. The constructor replaces this default, and a
        /// value of 0 or less makes HasTrialPeriod false.
        /// </summary>
        protected int TrialDayz = 15;
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER. The constructor overwrites this default with
        /// registryDestKey.
        /// </summary>
        protected string RKey = "Software\\Microsoft\\tpckl\\b";
        protected string Serial = null;
        /// <summary>
        /// Set only by a successful serial check. IsUnLocket depends on it in every mode.
        /// </summary>
        protected bool _isSerialVerifed = false;
        /// <summary>
        /// Set only in LoadState, when the stored record can't be read, or can't be parsed and no
        /// trial days remain. IsLocked returns true whenever this flag is set.
        /// </summary>
        protected bool _hardLocked = false;

        protected string _activationKey = null;
        /// <summary>
        /// Four bytes taken from the SHA-1 of the owner name. _activationKey is the hex form of the
        /// same bytes.
        /// </summary>
        protected byte[] _activationKeyBytes;


        /// <summary>
        /// Registry value names: the encrypted record, the numeric mode, and the day, month and
        /// year of the trial or subscription end.
        /// </summary>
        protected string serialKey = "serial";
        protected string licenceMode = "mode";
        protected string dayString = "d";
        protected string mounthString = "m";
        protected string yearString = "y";

        protected string AppName = "TouchCommander";
        protected string SubscribtionLicStateName = "subscription";

        protected KeyInfo InternalKeyInfo;
        protected Dictionary<LicenseMode, KeyInfo> ExternalKeys;


        /// <summary>
        /// The trimmed owner name last passed to UpdateActivationKey, exposed as
        /// FrendlyActivationKey.
        /// </summary>
        protected string frendlyDeviceID;

        /// <summary>
        /// Watches SystemProperty.OwnerName. Dispose unhooks and releases it.
        /// </summary>
        protected SystemState systemState;
        #endregion
        #region ctor
        /// <summary>
        /// Stores configuration only; nothing is read from the registry until LoadState is called.
        /// externalKeysInfo is read by indexer, so it needs entries for Pro and Free, and for
        /// Subscription when message serials are used.
        /// </summary>
        public LicenseManager(string applicationName,
            KeyInfo               internalKeyInfo,
            Dictionary<LicenseMode,KeyInfo> externalKeysInfo,
            string registryDestKey,
            int trailDayCount)
        {
            AppName = applicationName;
            InternalKeyInfo = internalKeyInfo;
            ExternalKeys = externalKeysInfo;
            TrialDayz = trailDayCount;
            RKey = registryDestKey;
            systemState = new SystemState(SystemProperty.OwnerName);
            // An owner-name change re-derives the activation key and revalidates the serial
            // through onChangedOwnerName.
            systemState.Changed += new ChangeEventHandler(onChangedOwnerName);
        }
        #endregion

        #region Registration methods
        /// <summary>
        /// Serializes the start date and Serial into a versioned text record and encrypts it with
        /// the internal key pair. It writes the record to the registry subkey, creating the subkey
        /// if it is absent, together with the end date and the numeric mode.
        /// </summary>
        public void StoreState()
        {
            TripleDES alg = new TripleDESCryptoServiceProvider();
            // Zero padding leaves NUL bytes at the end of the decrypted record, which is why the
            // readers strip "\0".
            alg.Padding = PaddingMode.Zeros;
            ICryptoTransform encypt = alg.CreateEncryptor(InternalKeyInfo.FirstPart, InternalKeyInfo.SecondPart);

            //----------------------------------------------
            string LicenseContent = String.Empty;
            string prefixDateStampVersion = "$";
            string version = "3";
            string qwe = prefixDateStampVersion + "\n" + version; 
            string dStr = this.startedUsedDateTime.Year.ToString()+
                "\n" +
                startedUsedDateTime.Month.ToString()+
                "\n" +
                startedUsedDateTime.Day.ToString();

            // The record holds "$", the version "3", then year, month, day and Serial, one per
            // line. Month and day are not zero-padded, so month 3, day 5 gives "3\n5". A null
            // Serial concatenates as empty. LoadState reads a leading "$" line as marking this
            // layout.
            LicenseContent = qwe  + 
                "\n" + 
                dStr+
                "\n"+
                Serial;
            //---------------------------------------------

            MemoryStream fe_mem_str = new MemoryStream();
            CryptoStream cstream = new CryptoStream(fe_mem_str, encypt, CryptoStreamMode.Write);

            Encoding ascii = System.Text.Encoding.Default;


            byte[] valHashData = ascii.GetBytes(LicenseContent);
            cstream.Write(valHashData, 0, valHashData.Length);
            cstream.Flush();
            // Close flushes the final padded block, so fe_mem_str holds the complete ciphertext
            // only after this line.
            cstream.Close();

            RegistryKey reg;

            reg = Registry.CurrentUser.CreateSubKey(RKey);
            // The stored end date is MinValue, unless the mode is Subscription (the subscription
            // end) or Evaluation with a trial period (start date plus TrialDayz days).
            DateTime trDate = DateTime.MinValue;
		    if (this._state == LicenseMode.Subscription)
            {
                trDate = SubscriptionEndDateTime;
		    }
            if (this._state == LicenseMode.Evaluation && this.HasTrialPeriod())
            {
                trDate = this.startedUsedDateTime.AddDays(TrialDayz);
            }
            // The ciphertext is stored as uppercase hex text, which LoadState turns back into
            // bytes with StrHexBytesToBytes.
            reg.SetValue(serialKey, BytesToStrHexBytes(fe_mem_str.ToArray()), RegistryValueKind.String);

            reg.SetValue(dayString, trDate.Day, RegistryValueKind.DWord);
            reg.SetValue(mounthString, trDate.Month, RegistryValueKind.DWord);
            reg.SetValue(yearString, trDate.Year, RegistryValueKind.DWord);

            // The stored numbers differ from LicenseMode's own values: Expired is 0 in the enum
            // but is stored as 1. NotRegistered writes no mode value, so any earlier one stays.
            switch (this.State)
            {
                case LicenseMode.Evaluation:
                    reg.SetValue(licenceMode, 0, RegistryValueKind.DWord);
                    break;
                case LicenseMode.Expired:
                    reg.SetValue(licenceMode, 1, RegistryValueKind.DWord);
                    break;
                case LicenseMode.Free:
                    reg.SetValue(licenceMode, 2, RegistryValueKind.DWord);
                    break;
                case LicenseMode.Pro:
                    reg.SetValue(licenceMode, 3, RegistryValueKind.DWord);
                    break;
                case LicenseMode.Subscription:
                    reg.SetValue(licenceMode, 4, RegistryValueKind.DWord);
                    break;
            }
            reg.Close();
            fe_mem_str.Close();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and keeps the first size bytes of the hash. size can't exceed the
        /// hash length (20 for SHA-1), or the indexing throws.
        /// </summary>
        protected byte[] StringToKeyVal(string str,HashAlgorithm hasAlg, int size)
        {
            byte[] hashBytes = Encoding.UTF8.GetBytes(str);
            byte[] buff = hasAlg.ComputeHash(hashBytes);
            byte[] res = new byte[size];
            for (int i = 0; i < res.Length; i++)
                res[i] = buff[i];
            return res;
        }

        protected byte[] StringToBytes(string str, int size)
        {
            return ByteConverter.StringToBytes(str, size);
        }

		/// <summary>
		/// Must be called before any serial is checked, because its UpdateActivationKey call fills
		/// the _activationKeyBytes that every check compares against.
		/// </summary>
		public void LoadState()
		{
            TripleDES alg = new TripleDESCryptoServiceProvider();
            alg.Padding = PaddingMode.Zeros;
			
			int keySize =  alg.KeySize/8;
            int blockSize = alg.BlockSize / 8;
		    // The internal key pair decrypts the record that StoreState wrote, so the same pair
		    // must be supplied on every run.
		    alg.Key = this.InternalKeyInfo.FirstPart;
            alg.IV = this.InternalKeyInfo.SecondPart;
            //--------------------
            string deviceId = getOwnerName();
            Encoding ascii = Encoding.UTF8;

            this.UpdateActivationKey(deviceId);
            //--------------------
            if (!this.SerialKeyExist())
            {
                // First run: there is no record yet, so the trial starts now and a fresh record is
                // written at once.
                this.LoadDefValues();
                this.StoreState();
                return; 
            }
            // Reset before parsing, so a failed parse leaves the manager in evaluation mode with a
            // MinValue start date.
            _state = LicenseMode.Evaluation;
			this.startedUsedDateTime = DateTime.MinValue ;
			try
			{
                alg.Padding = PaddingMode.Zeros;
                RegistryKey reg;
                reg = Registry.CurrentUser.OpenSubKey(RKey);
                string serial = (string)reg.GetValue(serialKey);
                
                // A missing value or malformed hex throws into the outer catch, which sets the
                // hard lock.
                byte[] valHashDataToRead = StrHexBytesToBytes(serial);
                reg.Close();


                // Decrypt keeps the zero padding, so the decoded text can end in NUL characters.
                byte[] outputBuffer = Decrypt(valHashDataToRead, alg);

                string Content = ascii.GetString(outputBuffer, 0, outputBuffer.Length);
                string Content0 = Content;
                string[] cts = Content0.Split('\n');
                
                try
                {
                    // A first line without "$" is the older layout: a date string that
                    // Convert.ToDateTime can parse, followed by the serial. Replaying it through
                    // SetSerialKey rewrites the record in the versioned layout.
                    if (cts[0].IndexOf("$") == -1)
                    {
                        string stampDateTime = cts[0];
                        this.startedUsedDateTime = Convert.ToDateTime(stampDateTime);
                        if (cts.Length > 1)
                        {
                            cts[1] = cts[1].Replace("\0", "");
                            this.SetSerialKey(cts[1]);
                        }
                    }
                    else
                    {
                        // 1 $
                        // 2 version Numbe
                        // 3..* Body
                        int indx = 1; // the first parameter must be prefixDateStampVersion
                        // int.Parse throws on a non-numeric version line, which lands in the catch
                        // below.
                        int version = int.Parse(cts[indx++]);
                        LoadPurchaseKey(cts);
                    }
                }
                catch (Exception)
                {

                    _isSerialVerifed = false;
                    // With a MinValue start date the count is far below 1, so an unparsable record
                    // sets the hard lock unless a start date with days left was already loaded.
                    _hardLocked = TrialDaysCount() < 1;
                }

			}
            catch (Exception)
			{
                startedUsedDateTime = DateTime.MinValue;
                _hardLocked = true;
			}
			
		}
        #endregion
        #region Serial numbers methods
        /// <summary>
        /// Hashes the trimmed, lower-cased owner name with SHA-1 and keeps every count-th byte.
        /// keySize is 4 and count is 20 / 4 = 5, so bytes 0, 5, 10 and 15 form the key, shown as 8
        /// uppercase hex characters. strDeviceId must not be null, since Trim is called on it.
        /// </summary>
        private void UpdateActivationKey(string strDeviceId)
        {
            frendlyDeviceID = strDeviceId.Trim();

            Encoding ascii = System.Text.Encoding.UTF8;
            HashAlgorithm sha1 = new SHA1CryptoServiceProvider();
            byte[] valHashDataToRead = ascii.GetBytes(frendlyDeviceID.ToLower());
            byte[] idHashData = sha1.ComputeHash(valHashDataToRead);

            byte[] hash = idHashData;
            int keySize = 64 / 16;
        
            int count = hash.Length / keySize;//5=~40/8 
            this._activationKeyBytes = new Byte[keySize];

            _activationKey = string.Empty;
            for (int i = 0; i < _activationKeyBytes.Length; i++)
            {
                _activationKeyBytes[i] = hash[i*count];
                _activationKey += _activationKeyBytes[i].ToString("X2");
            }

        }

        /// <summary>
        /// The versioned record has "$" at index 0 and the version at index 1, so the fields start
        /// at index 2.
        /// </summary>
        private int LoadPurchaseKey(string[] ctc)
        {
            // 2.. o first
            int indx = 2;
            return LoadPurchaseKey(ctc, indx);
        }

        /// <summary>
        /// Parses year, month and day into the start date, then the serial. The start date must be
        /// set before SetSerialKey, because that call stores the record using startedUsedDateTime.
        /// Returns the index after the serial, which is 6 for the standard layout.
        /// </summary>
        private int LoadPurchaseKey(string[] ctc, int indx)
        {
            int year = int.Parse(ctc[indx++]);
            int month = int.Parse(ctc[indx++]);
            int day = int.Parse(ctc[indx++]);
            string key = ctc[indx++].Replace("\0", "");
            _state = LicenseMode.Evaluation;

            startedUsedDateTime = new DateTime(year, month, day);

            // A start date later than today throws, which lands in LoadState's inner catch.
            if (startedUsedDateTime > DateTime.Today)
            {
                throw new LicenseException("startedUsedDateTime cant be less today");
            }
            SetSerialKey(key);
            return indx;
        }
        // get unique device id
        private string getOwnerName()
        {
            return SystemState.OwnerName;
        }

        /// <summary>
        /// True only when the subkey exists and holds a serial value. A missing subkey counts as no
        /// record.
        /// </summary>
        private bool SerialKeyExist()
        {
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(RKey);
            bool result = reg != null && reg.GetValue(serialKey, null) != null;
            if (reg != null)
                reg.Close();
            return result;
        }

        /// <summary>
        /// First-run defaults: evaluation starting now, with nothing verified.
        /// </summary>
        protected void LoadDefValues()
        {
            this._state = LicenseMode.Evaluation;
            this.startedUsedDateTime = DateTime.Now;
            this._isSerialVerifed = false;
        }

        public string FrendlyActivationKey { get { return this.frendlyDeviceID; } }
        public string ActivationKey{ get {
            return this._activationKey;
        }}

        /// <summary>
        /// Resets verification, then tries the checks in order: the subscription message form on
        /// the raw value, then Pro, then Free on the cleaned value. A value valid for both Pro and
        /// Free therefore gets Pro. Every path stores the record and raises ChangedRegistrationInf,
        /// and on success Serial keeps the raw text as entered.
        /// </summary>
        public bool SetSerialKey(string value)
        {
            _isSerialVerifed = false;
            string val = string.IsNullOrEmpty(value) ? value : ClearSerial(value);
            // A null or empty value clears the serial and returns to evaluation.
            if (string.IsNullOrEmpty(value))
            {
                _isSerialVerifed = false;
                this._state = LicenseMode.Evaluation;
                Serial = string.Empty;
                this.StoreState();
                OnChangedRegistrationInf();
                return false;
            }
            
            // Tests the raw value, because SetPurchasedSms cleans it itself. On success,
            // registerSubscription has already set Subscription, stored once and raised the event,
            // so both happen again below.
            if (IsSubscribeInfo(value))
            {
                _isSerialVerifed = SetPurchasedSms( value);
            }
            else if (IsValidSerialKey(val, LicenseMode.Pro))
            {
                _isSerialVerifed = true;
                this._state = LicenseMode.Pro;
            }
            else if (IsValidSerialKey(val, LicenseMode.Free))
            {
                _isSerialVerifed = true;
                this._state = LicenseMode.Free;
            }
            if (_isSerialVerifed)
            {
                Serial = value;
                // Called for its side effect: it switches _state to Expired when the period has
                // run out, before the state is stored.
                this.TrialDaysCount();

                this.StoreState();
                OnChangedRegistrationInf();
                return true;
            }
            else
            {
                this._state = LicenseMode.Evaluation;
                this.TrialDaysCount();
                this.StoreState();
                OnChangedRegistrationInf();
                return false;
            }
        }
        /// <summary>
        /// Removes dashes, surrounding whitespace, spaces and NUL padding. For example, "1234-5678
        /// " becomes "12345678".
        /// </summary>
        private static string ClearSerial(string value)
        {
            string res = value.Replace("-", "").Trim();
            res = res.Replace(" ", "");
            res = res.Replace("\0", "");
            return res;
        }
        /// <summary>
        /// A subscription message is '3' followed by at least 32 characters: the two 16-character
        /// hex halves that PurchasedSmsReader decrypts.
        /// </summary>
        private bool IsSubscribeInfo(string value)
        {
            return value.Length >= 33 && value[0] == '3';
        }
        public string GetSerialKey() { return Serial; }

        /// <summary>
        /// Chooses the check by the length of the cleaned serial. Exactly 16 characters are read as
        /// 8 hex bytes; anything else is read as a decimal number. Any exception counts as invalid.
        /// The dictionary lookup runs before the try, so ExternalKeys must contain the mode.
        /// </summary>
        private bool IsValidSerialKey(string value, LicenseMode mode)
        {
            bool result = false;
            if (ExternalKeys[mode] == null) return false;
            try
            {
                TripleDES alg = new TripleDESCryptoServiceProvider();
                alg.Key = ExternalKeys[mode].FirstPart;
                alg.IV = ExternalKeys[mode].SecondPart;
                alg.Padding = PaddingMode.Zeros;

                if (value.Length == 16)
                {
                    result = checkLongSerial(value, alg);
                }
                else
                {
                    result = checkShortSerial(value, alg);
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;

        }

        /// <summary>
        /// Decrypts one 8-byte block with the mode's key and accepts the serial when the block's
        /// first four bytes equal _activationKeyBytes.
        /// </summary>
        private bool checkLongSerial(string value, TripleDES externalDES)
        {
            // Long Serial case
            byte[] valHashDataToRead = StrHexBytesToBytes(value);
            byte[] regHashData = Decrypt(valHashDataToRead, externalDES);
            bool result = true;
            for (int i = 0; i < _activationKeyBytes.Length; i++)
            {
                if (_activationKeyBytes[i] != regHashData[i])
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Encrypting the 4 activation bytes with zero padding gives one 8-byte block. The serial's
        /// low 24 bits, high byte first, must equal bytes 4, 2 and 7 of that block. For example,
        /// 1193046 is 0x123456, so bytes 4, 2 and 7 must be 0x12, 0x34 and 0x56. Higher bits are
        /// ignored, and a non-numeric value throws, which makes IsValidSerialKey return false.
        /// </summary>
        private bool checkShortSerial(string number, SymmetricAlgorithm alg)
        {
            // Short serial case

            byte[] encryptBytes = Encrypt(_activationKeyBytes, alg);
            UInt32 valHashDataToRead = UInt32.Parse(number);
            byte[] tmp = new byte[3];
            tmp[2] = (byte)valHashDataToRead;
            tmp[1] = (byte)(valHashDataToRead >> 8);
            tmp[0] = (byte)(valHashDataToRead >> 16);

            bool result = (tmp[0] == encryptBytes[encryptBytes.Length / 2] &&
                tmp[1] == encryptBytes[encryptBytes.Length / 4] &&
                tmp[2] == encryptBytes[encryptBytes.Length - 1]);
            return result;
        }


        private string BytesToStrHexBytes(byte[] hb)
        {
            return ByteConverter.BytesToStrHexBytes(hb);
        }

        private static byte[] StrHexBytesToBytes(string value)
        {
            return ByteConverter.StrHexBytesToBytes(value);
        }
        private static byte[] StrHexBytesToBytes(string value, int maxLen)
        {
            return ByteConverter.StrHexBytesToBytes(value, maxLen);
        }

        /// <summary>
        /// Encrypts with the algorithm's current Key and IV. Closing the CryptoStream writes the
        /// final padded block before the buffer is copied.
        /// </summary>
        public static byte[] Encrypt(byte[] source, SymmetricAlgorithm key)
        {
            MemoryStream fe_mem_str = new MemoryStream();
            CryptoStream cstream = new CryptoStream(fe_mem_str, key.CreateEncryptor(), CryptoStreamMode.Write);
            cstream.Write(source, 0, source.Length);
            cstream.Close();


            byte[] res = fe_mem_str.ToArray();
            fe_mem_str.Close();
            return res;
        }
        /// <summary>
        /// Reads the decrypted stream byte by byte to its end. With PaddingMode.Zeros the trailing
        /// zero bytes remain in the result.
        /// </summary>
        public static byte[] Decrypt(byte[] Cypher, SymmetricAlgorithm key)
        {
            MemoryStream fd_mem_str = new MemoryStream(Cypher);
            CryptoStream dcrstr = new CryptoStream(fd_mem_str, key.CreateDecryptor(), CryptoStreamMode.Read);
            MemoryStream o_str = new MemoryStream();

            int dr;
            while ((dr = dcrstr.ReadByte()) != -1)
            {
                o_str.WriteByte((byte)dr);
            }
            dcrstr.Close();
            fd_mem_str.Close();
            return o_str.ToArray();
        }
        #endregion

        #region Events and Triggers
        /// <summary>
        /// Order matters here. The activation key is re-derived first, so the stored serial is
        /// re-checked against the new owner name, and the record rewritten, before listeners
        /// receive the new name.
        /// </summary>
        public void onChangedOwnerName(object sender, ChangeEventArgs e)
        {
            string strDeviceId = e.NewValue as string;
            UpdateActivationKey(strDeviceId);
            this.SetSerialKey(this.GetSerialKey());
            if (ChangedAcrivationKey != null)
            {
                ChangedAcrivationKey(strDeviceId);
            }
        }
        #endregion

        #region LicenseManager Members
        public bool IsTrialVersion()
        { 
            // Evaluation counts as trial only while days remain, and Subscription counts
            // regardless of its end date. TrialDaysCount may switch the state to Expired as a side
            // effect.
            return (_state == LicenseMode.Evaluation && TrialDaysCount() > 0) || _state == LicenseMode.Subscription; }
        public bool HasTrialPeriod() { return TrialDayz > 0; }
        public bool IsTrialOnly() { return false; }
        public LicenseMode State { get { return _state; } }
        public bool IsSubscriptionState() { return State == LicenseMode.Subscription; }
        /// <summary>
        /// Subscription returns whole days from today to the end date: an end date tomorrow gives
        /// 1, today gives 0 and turns the state Expired. Evaluation returns TrialDayz minus whole
        /// days since the start: 15 days with 14.5 elapsed gives 1, and with 15 elapsed gives 0 and
        /// Expired. Other modes return 0 and keep their state.
        /// </summary>
        public int TrialDaysCount()
        {
            if (IsSubscriptionState())
            {
                TimeSpan diff = SubscriptionEndDateTime - DateTime.Today;
                if (diff.TotalDays < 1) _state = LicenseMode.Expired;
                return (int)diff.TotalDays;
            }
            else if (_state == LicenseMode.Evaluation)
            {
                int trialDaysUsing;
                DateTime current = DateTime.Now;
                TimeSpan res = (current - this.startedUsedDateTime);
                trialDaysUsing = TrialDayz - (int)res.TotalDays;
                if (trialDaysUsing < 1) { _state = LicenseMode.Expired; }
                return trialDaysUsing;
            }
            return 0;
        }
        /// <summary>
        /// A count of exactly 0 still passes here, even though the same call moves the state to
        /// Expired, so the next call returns false. Free and Pro depend only on verification.
        /// </summary>
        public bool IsUnLocket()
        {
            if (State == LicenseMode.Expired) return false;
            if (State == LicenseMode.Subscription || State == LicenseMode.Evaluation)
            {
                return this.TrialDaysCount() >= 0 && _isSerialVerifed;
            }
            return _isSerialVerifed;
        }
        public bool IsLocked()
        {
            // Locked when neither trial nor unlocked status applies, or whenever LoadState has set
            // the hard lock.
            return (!IsTrialVersion() && !IsUnLocket()) || _hardLocked;
        }
        #endregion

        #region Secure Sms

        /// <summary>
        /// Decodes a subscription message with the Subscription key: it drops the leading '3',
        /// reverses the rest, and splits the first 32 characters into two 16-character hex blocks.
        /// Characters past the first 32 are ignored.
        /// </summary>
        public class PurchasedSmsReader
        {
            private SymmetricAlgorithm key;
            private string ActicvatonKey;
            public PurchasedSmsReader(string acticvatonKey, SymmetricAlgorithm key)
            {
                this.key = key;
                this.ActicvatonKey=acticvatonKey;
            }
            public PurchasedSmsInfo ReadPurchasedSms(string text)
            {
                string  ctext = text.Substring(1);
                return ReadOwnerIdPuchasedSms(ctext);
            }

            private PurchasedSmsInfo ReadOwnerIdPuchasedSms(string text)
            {
                try
                {
                    char[] ba = text.ToCharArray();
                    int i;
                    for (i = 0; i < ba.Length / 2; i++)
                    {
                        char ch = ba[i];
                        ba[i] = ba[ba.Length - 1 - i];
                        ba[ba.Length - 1 - i] = ch;
                    }
                    // After the reversal, the first 16 characters hold the encrypted date and the
                    // next 16 hold the encrypted activation bytes. Text shorter than 32 characters
                    // throws and is wrapped below.
                    string enPartFirst = new string(ba, 0, 16);
                    string enPartSecond = new string(ba, 16, 16);

                    byte[] dataFirstPart = StrHexBytesToBytes(enPartFirst);
                    byte[] dataSecondPart = StrHexBytesToBytes(enPartSecond);

                    byte[] firstDeEncyptedPart = Decrypt(dataFirstPart, key);
                    byte[] secondDeEncyptedPart = Decrypt(dataSecondPart, key);

                    // The first block must decrypt to eight digits: four for the year, two for the
                    // month and two for the day.
                    string strDeySmsSerialEndDate = Encoding.UTF8.GetString(firstDeEncyptedPart, 0, firstDeEncyptedPart.Length);

                    string strSubscribEndYear = strDeySmsSerialEndDate.Substring(0, 4);
                    string strSubscribEndMounth = strDeySmsSerialEndDate.Substring(4, 2);
                    string strSubscribEndDay = strDeySmsSerialEndDate.Substring(6, 2);

                    int subscribEndYear = int.Parse(strSubscribEndYear);
                    int subscribEndMouth = int.Parse(strSubscribEndMounth);
                    int subscribEndDay = int.Parse(strSubscribEndDay);

                    string strActivationKey = ByteConverter.BytesToStrHexBytes(secondDeEncyptedPart);
                    // Trimmed to the activation key's length of 8 hex characters, so only the
                    // first 4 decrypted bytes are compared.
                    strActivationKey = strActivationKey.Substring(0, ActicvatonKey.Length);

                    return new PurchasedSmsInfo()
                    {
                        RespType = PurchasedSmsResponseType.Subscription,
                        ActivationKey = strActivationKey,
                        ToEndSubscribeDateTime = new DateTime(subscribEndYear, subscribEndMouth, subscribEndDay)
                    };

                }
                catch (Exception ex)
                {
                    // Every failure leaves as a LicenseException, which SetPurchasedSms catches
                    // and turns into false.
                    throw new LicenseException("cant read sms serial", ex);
                }
            }
        }

        /// <summary>
        /// Result of reading a message: the key it was issued for, its type, and the subscription
        /// end date.
        /// </summary>
        public struct PurchasedSmsInfo
        {
            public string ActivationKey;
            public PurchasedSmsResponseType RespType;
            public DateTime ToEndSubscribeDateTime;
        }

        public enum PurchasedSmsResponseType
        {
            Subscription,
            Purchase

        }

        private bool checkActivationKey(PurchasedSmsInfo purchasedSmsInfo)
        {
            // Case-insensitive comparison of the message's key with this device's ActivationKey.
            return ActivationKey.ToLower() == purchasedSmsInfo.ActivationKey.ToLower();
        }
        /// <summary>
        /// Clearing the end date first means any date read from a message is later, so
        /// registerSubscription always records it. On failure the end date stays MinValue and false
        /// is returned. Only LicenseException is caught.
        /// </summary>
        public bool SetPurchasedSms(string text)
        {
            bool res = false;
            _subscriptionEndDateTime = DateTime.MinValue;
            try
            {
                TripleDES alg = new TripleDESCryptoServiceProvider();
                alg.Key = ExternalKeys[LicenseMode.Subscription].FirstPart;
                alg.IV = ExternalKeys[LicenseMode.Subscription].SecondPart;
                alg.Padding = PaddingMode.Zeros;

                text = ClearSerial(text);
                PurchasedSmsReader reader = new PurchasedSmsReader(this.ActivationKey, alg);
                PurchasedSmsInfo purchasedSmsInfo = reader.ReadPurchasedSms(text);

                PurchasedSmsResponseType smsRespType = purchasedSmsInfo.RespType;

                if (smsRespType == PurchasedSmsResponseType.Subscription)
                {
                    if (!checkActivationKey(purchasedSmsInfo))
                    {
                        throw new LicenseException("Not Valid Sms Serial " + text);
                    }
                    this.registerSubscription(text, purchasedSmsInfo.ToEndSubscribeDateTime);

                }
                else
                {
                    throw new Exception("Not Implemented Sms type " + purchasedSmsInfo.RespType);
                }

                res = true;
            }
            catch (LicenseException)
            {

            }
            return res;
        }
        /// <summary>
        /// Sets Subscription unconditionally, but replaces the end date, Serial and verification
        /// only when the new end date is later. It then stores the record and notifies listeners.
        /// </summary>
        protected void registerSubscription(string serialVal,DateTime endTime)
        {
            this._state = LicenseMode.Subscription;

            if (_subscriptionEndDateTime<endTime)
            {
                _subscriptionEndDateTime = endTime;
                Serial = serialVal;
                _isSerialVerifed = true;
            }
            

            this.StoreState();
            OnChangedRegistrationInf();
        } 
        #endregion

        /// <summary>
        /// In evaluation this is the number of whole days used, e.g. 15 - 12 = 3. Modes where
        /// TrialDaysCount returns 0 give TrialDayz.
        /// </summary>
        public int UsingDaysCount()
        {
            return TrialDayz - TrialDaysCount();
        }


        public event ChangedActivationKeyHandler ChangedAcrivationKey;

        #region IDisposable Members

        /// <summary>
        /// Unhooks the owner-name handler before releasing the watcher. systemState is null
        /// afterwards, so a second call finds nothing to unhook.
        /// </summary>
        public void Dispose()
        {
            systemState.Changed -= onChangedOwnerName;
            systemState.Dispose();
            systemState = null;
        }

        #endregion

        #region on changed callback function
        public event EventHandler ChangedRegistrationInf;
        /// <summary>
        /// Raises ChangedRegistrationInf, with the manager as sender, after every serial change and
        /// every subscription registration.
        /// </summary>
        protected void OnChangedRegistrationInf()
        {
            if (ChangedRegistrationInf != null)
            {
                ChangedRegistrationInf(this, new EventArgs());
            }
        }
        #endregion



    }
}
