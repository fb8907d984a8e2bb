using NLog;
using BelviTor.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace BelviTor.Backend
{
    /// <summary>
    /// Stores and checks the customer key and the licence of one product, and activates the key
    /// through the licence server. The files lie in ApplicationData (this user) or
    /// CommonApplicationData (all users) under Firmaname/Productname.
    /// </summary>
    public class LicenseCheck
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly byte[] IV = new byte[8];
        private const string CustomerkeyFile = "Customerkey.txt";
        private const string LicenseFile = "License.txt";
        private string Firmaname, Productname, Productversion, Language, xref, Versionscheck;

        internal LicenseCheck(string Firmaname, string Productname, string Productversion, string Language, string xref, string Versionscheck)
        {
            this.Firmaname = Firmaname;
            this.Productname = Productname;
            this.Productversion = Productversion;
            this.Language = Language;
            this.xref = xref;
            this.Versionscheck = Versionscheck;
        }

        #region Customer key
        internal void storeCustomerkey(string Licensekey, bool Allusers)
        {
            WriteFile(CustomerkeyFile, Licensekey, Allusers);
        }

        internal string CheckCustomerKey()
        {
            return ReadFile(CustomerkeyFile);
        }

        /// <summary>
        /// The last group, read as 3-digit numbers, must equal the leading bytes of the MD5 hash of
        /// the first three groups written together.
        /// </summary>
        internal bool VerifycustomerkeyChecksum(string Licensekey)
        {
            string[] groups = Licensekey.Split('-');
            if (groups.Length != 4 || groups[0].Length != 5 || groups[1].Length != 6 || groups[2].Length != 9
                || groups[3].Length == 0 || groups[3].Length % 3 != 0 || groups[3].Length > 48
                || !VHelper.IsDigit(groups[0] + groups[1] + groups[2] + groups[3]))
            {
                logger.Debug("Customer key has the wrong shape: " + Licensekey);
                return false;
            }
            string hash = Crypt.CreateMD5(groups[0] + groups[1] + groups[2]);
            for (int i = 0; i < groups[3].Length / 3; i++)
            {
                if (int.Parse(groups[3].Substring(i * 3, 3)) != Convert.ToInt32(hash.Substring(i * 2, 2), 16))
                {
                    logger.Debug("Customer key checksum failed: " + Licensekey);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Names this installation to the licence server, encrypted with the customer key.
        /// </summary>
        internal string GetTransferCode(string Licensekey)
        {
            return Crypt.GetBlowfishCFB8EncryptedString(Firmaname + ";" + Productname + ";" + Productversion + ";" + Environment.MachineName, Licensekey, IV);
        }
        #endregion

        #region Licence
        /// <summary>
        /// Decrypts a licence with the transfer code of the stored customer key. Returns the
        /// licence text when it names this company and product (and version, with Versionscheck
        /// "1"), else null.
        /// </summary>
        internal string DecryptLickey(string License)
        {
            string Customerkey = CheckCustomerKey();
            if (Customerkey == null)
                return null;
            try
            {
                string lic = Crypt.GetBlowfishCFB8DecryptedString(Convert.FromBase64String(License), GetTransferCode(Customerkey), IV);
                string[] fields = lic.Split(';');
                if (fields.Length >= 2 && fields[0] == Firmaname && fields[1] == Productname
                    && (Versionscheck != "1" || (fields.Length >= 3 && fields[2] == Productversion)))
                {
                    return lic;
                }
            }
            catch (FormatException e)
            {
                logger.Debug("Licence is not Base64: " + e.Message);
            }
            logger.Debug("Licence refused for this product and machine");
            return null;
        }

        /// <summary>
        /// Posts the key and the transfer code to the licence server (LICENSE_SERVER, else
        /// StatusViewModel.ServerLinkText). Result holds the answer, or the error's message.
        /// </summary>
        internal bool RegisterwithServer(string Transfercode, string Licensekey, out string Result)
        {
            string server = Environment.GetEnvironmentVariable("LICENSE_SERVER") ?? StatusViewModel.ServerLinkText;
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "firma", Firmaname }, { "product", Productname }, { "version", Productversion },
                { "language", Language }, { "licensekey", Licensekey }, { "transfercode", Transfercode },
            });
            try
            {
                using (var client = new HttpClient())
                {
                    Result = client.PostAsync(server, form).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                logger.Error("Licence server " + server + " not reached: " + e.Message);
                Result = e.Message;
                return false;
            }
            logger.Debug("Licence server answered: " + Result);
            return DecryptLickey(Result) != null;
        }

        internal bool storeLicensekey(string License, bool Allusers)
        {
            return WriteFile(LicenseFile, License, Allusers);
        }

        /// <summary>
        /// The return string of an activated product, or null when no stored licence decrypts for
        /// this product and machine.
        /// </summary>
        internal string CheckLicence()
        {
            string License = ReadFile(LicenseFile);
            if (License != null && DecryptLickey(License) != null)
                return CreateLicenseReturnString(true, CheckCustomerKey(), License);
            return null;
        }

        /// <summary>
        /// The line written for the caller: state;xref;Licensekey;License, e.g. "0;REF42;;".
        /// </summary>
        internal string CreateLicenseReturnString(bool Activated, string Licensekey = null, string License = null, bool Registered = false)
        {
            ViewModelBase.RegistartionState state = Activated ? ViewModelBase.RegistartionState.Activated
                : Registered ? ViewModelBase.RegistartionState.NotActivated : ViewModelBase.RegistartionState.UnRegistered;
            return (int)state + ";" + xref + ";" + Licensekey + ";" + License;
        }
        #endregion

        #region Files
        private string Folder(bool Allusers)
        {
            return Path.Combine(Environment.GetFolderPath(Allusers ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData), Firmaname, Productname);
        }

        /// <summary>
        /// This user's file first, then the all-users one; null when neither exists.
        /// </summary>
        private string ReadFile(string Name)
        {
            foreach (bool Allusers in new[] { false, true })
            {
                string file = Path.Combine(Folder(Allusers), Name);
                if (File.Exists(file))
                    return File.ReadAllText(file).Trim();
            }
            return null;
        }

        private bool WriteFile(string Name, string Text, bool Allusers)
        {
            try
            {
                string folder = Folder(Allusers);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, Name), Text);
                return true;
            }
            catch (Exception e)
            {
                logger.Error("Could not write " + Name + ": " + e.Message);
                return false;
            }
        }
        #endregion
    }
}
