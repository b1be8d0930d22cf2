using BRADEZA.SolviMex.Extensions;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Simple Triple DES cryptography class
    /// </summary>
    public class TripleDESCrypto : IDisposable
    {
        /// <summary>
        /// The data encryption initialization vector
        /// </summary>
        private byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// The data encryption key
        /// </summary>
        private byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8,
                                        9, 10, 11, 12, 13, 14, 15, 16,
                                        17, 18, 19, 20, 21, 22, 23, 24 };

        private bool disposed = false;

        /// <summary>
        /// Decodes the specified cipher data.
        /// </summary>
        /// <param name="data">The cipher data.</param>
        /// <returns>Original, uncrypted string</returns>
        public string DecodeString(byte[] data)
        {
            try
            {
                if (data != null)
                {
                    MemoryStream mStream = new MemoryStream(data);
                    TripleDESCryptoServiceProvider tdc = new TripleDESCryptoServiceProvider();
                    CryptoStream encStream = new CryptoStream(mStream, tdc.CreateDecryptor(key, iv), CryptoStreamMode.Read);
                    // The buffer is sized to the ciphertext, which is never shorter than the
                    // plaintext because padding adds bytes. Unfilled trailing bytes stay zero,
                    // which is why the result is trimmed of '\0'.
                    byte[] decodedData = new byte[data.Length];
                    // Passing false makes a short read return the count read instead of throwing.
                    // For example, 11 ASCII characters encrypt to 16 bytes, so 11 are decoded and
                    // 5 zero bytes are left.
                    encStream.ReadAtLeast(decodedData, decodedData.Length, false);
                    return new ASCIIEncoding().GetString(decodedData).Trim('\0');
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // A wrong key or IV, corrupt or wrongly padded data and any other failure all
                // yield null, the same as null input.
                return null;
            }
        }

        /// <summary>
        /// Decodes the specified hex string.
        /// </summary>
        /// <param name="data">The hex string.</param>
        /// <returns>Original, unecrypted string</returns>
        public string DecodeString(string data)
        {
            byte[] tmpData = data.ToByteArray();
            return this.DecodeString(tmpData);
        }

        /// <summary>
        /// Encodes the specified input string as a hex string.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>Encrypted data as hex string</returns>
        public string EncodeAsString(string input)
        {
            byte[] data = this.EncodeString(input);
            return data.ToHexString(false, true, false);
        }

        /// <summary>
        /// Encodes the specified input string.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>Encrypted data as byte array</returns>
        public byte[] EncodeString(string input)
        {
            try
            {
                if (input != null)
                {
                    MemoryStream mStream = new MemoryStream();
                    TripleDESCryptoServiceProvider tdc = new TripleDESCryptoServiceProvider();
                    CryptoStream encStream = new CryptoStream(mStream, tdc.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                    input.Trim('\0');
                    // ASCII encoding replaces characters above 127 with '?', so such text does not
                    // round-trip.
                    byte[] data = new ASCIIEncoding().GetBytes(input);
                    encStream.Write(data, 0, data.Length);
                    // This writes the padded last block. It must come before ToArray or the final
                    // block is missing.
                    encStream.FlushFinalBlock();
                    var result = mStream.ToArray();
                    encStream.Close();
                    return result;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the key used from now on.
        /// </summary>
        public void SetDefaultKey(byte[] key)
        {
            // Takes effect on the next encode or decode. A key of a length TripleDES rejects makes
            // those calls return null through their catch blocks.
            this.key = key;
        }

        /// <summary>
        /// Replaces the initialization vector used from now on.
        /// </summary>
        public void SetDefaultIv(byte[] iv)
        {
            // The IV must be 8 bytes, one TripleDES block. Otherwise encode and decode return
            // null.
            this.iv = iv;
        }

        /// <summary>
        /// Generates the initialization vector.
        /// </summary>
        /// <returns>Initialization vector</returns>
        public byte[] GenerateIv()
        {
            // Generate random Initialization Vector
            var rn = RandomNumberGenerator.Create();
            // 8 bytes matches the 64-bit TripleDES block size.
            byte[] result = new byte[8];
            rn.GetBytes(result);
            return result;
        }

        /// <summary>
        /// Generates the TripleDES Key.
        /// </summary>
        /// <param name="strength">Strength of key (in bits).</param>
        /// <returns>Triple DES Key</returns>
        /// <remarks>
        /// This is just an example of generating keys. Normally, your key will be exchanged
        /// using a certificate, or symmetrical key exchange.
        /// </remarks>
        public byte[] GenerateKey(int strength)
        {
            var secRandom = RandomNumberGenerator.Create();
            // Integer division drops leftover bits. For example, 192 gives 24 bytes, 128 gives 16
            // bytes, and 100 gives 12 bytes.
            byte[] result = new byte[strength / 8];
            secRandom.GetBytes(result);
            return result;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TripleDESCrypto"/> class.
        /// </summary>
        ~TripleDESCrypto()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            this.Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool Disposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) below.
            this.Dispose(true);
            // The finalizer is not needed once Dispose has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources if not already disposed
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Only the flag is set; no resources are released here.
                this.disposed = true;
            }
        }
    }
}
