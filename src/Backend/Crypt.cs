using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.Security.Cryptography;
using System.Text;

namespace BelviTor.Backend
{
    public class Crypt
    {
        /// <summary>
        /// Converting 8 bit byte to string for IC
        /// </summary>
        internal static string GetBlowfishCFB8DecryptedString(byte[] Bfcfc8bitEncodedByteArray, string InitialKey, byte[] IV)
        {
            // Getting blowfish key from initial key
            byte[] bfKey = System.Text.Encoding.UTF8.GetBytes(InitialKey);
            // SHA-1 turns a key string of any length into a 20-byte Blowfish key.
            using (var sha1 = new SHA1Managed())
                bfKey = sha1.ComputeHash(bfKey);

            // Creating cfb8 object for decryption
            var cfb8 = new CfbBlockCipher(new BlowfishEngine(), 8);
            cfb8.Init(false, new ParametersWithIV(new KeyParameter(bfKey), IV));

            // Performing decryption into bf8 encoded byte array
            byte[] bf8 = new byte[Bfcfc8bitEncodedByteArray.Length];
            // With 8-bit CFB the block size is 1, so offset i advances one byte per call.
            for (int i = 0; i < Bfcfc8bitEncodedByteArray.Length; i++)
            {
                cfb8.DecryptBlock(Bfcfc8bitEncodedByteArray, i, bf8, i);
            }

            // for return string
            return System.Text.Encoding.UTF8.GetString(bf8, 0, bf8.Length);
        }
        /// <summary>
        /// Encrypting string to Base64 string
        /// </summary>
        internal static string GetBlowfishCFB8EncryptedString(string EncryptedString, string InitialKey, byte[] IV)
        {
            // Getting blowfish key from initial key
            byte[] bfKey = System.Text.Encoding.UTF8.GetBytes(InitialKey);
            using (var sha1 = new SHA1Managed())
                bfKey = sha1.ComputeHash(bfKey);

            // Creating cfb8 object for encryption
            var cfb8 = new CfbBlockCipher(new BlowfishEngine(), 8);
            cfb8.Init(true, new ParametersWithIV(new KeyParameter(bfKey), IV));

            // Performing encryption into cipher text byte array
            byte[] strEncoded = System.Text.Encoding.UTF8.GetBytes(EncryptedString);
            byte[] cipherText = new byte[strEncoded.Length];
            for (int i = 0; i < strEncoded.Length; i++)
            {
                cfb8.EncryptBlock(strEncoded, i, cipherText, i);
            }

            // for return string
            return Convert.ToBase64String(cipherText, 0, cipherText.Length);
        }

        /// <summary>
        /// For Computing a 32 character MD5 checksum 
        /// </summary>
        internal static string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            using (MD5 md5 = MD5.Create())
            {
                // ASCII encoding turns non-ASCII characters into '?', so different inputs can give
                // the same hash.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // X2 gives two uppercase hex digits per byte: 16 bytes give 32 characters.
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

    }
}
