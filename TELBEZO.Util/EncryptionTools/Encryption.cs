/*
 * Encrypts and decrypts UTF-8 text with Rijndael (128-bit block, 256-bit key) in CBC mode with
 * PKCS7 padding. Both directions build the cipher the same way through Create. A text therefore
 * decrypts only with the same pass phrase, salt and algorithm it was encrypted with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TELBEZO.Util.EncryptionTools
{
    public enum EncryptionAlgorithm
    {
        Rijndael
    }

    /// <summary>
    /// Symmetric encryption of short texts with a pass phrase. The key and the initialisation vector are
    /// derived from the pass phrase and a salt text (PBKDF2, 1000 rounds, over the SHA-256 of the salt);
    /// the cipher text is Base64.
    /// </summary>
    public class Encryption
    {
        private readonly string passPhrase;

        public Encryption(string passPhrase)
        {
            // An empty pass phrase is rejected too, with the same exception as null.
            if (string.IsNullOrEmpty(passPhrase))
            {
                throw new ArgumentNullException(nameof(passPhrase));
            }

            this.passPhrase = passPhrase;
        }

        public string Encrypt(string plainText, EncryptionAlgorithm algorithm, string salt)
        {
            using (SymmetricAlgorithm cipher = Create(algorithm, salt))
            using (ICryptoTransform encryptor = cipher.CreateEncryptor())
            {
                // A null text is encrypted as an empty one and comes back as an empty string.
                byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public string Decrypt(string cipherText, EncryptionAlgorithm algorithm, string salt)
        {
            if (cipherText == null)
            {
                throw new ArgumentNullException(nameof(cipherText));
            }

            using (SymmetricAlgorithm cipher = Create(algorithm, salt))
            using (ICryptoTransform decryptor = cipher.CreateDecryptor())
            {
                // Text that is not Base64 fails here with a FormatException. A wrong pass phrase
                // or salt most often fails in TransformFinalBlock, on the padding.
                byte[] encrypted = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
            }
        }

        private SymmetricAlgorithm Create(EncryptionAlgorithm algorithm, string salt)
        {
            if (algorithm != EncryptionAlgorithm.Rijndael)
            {
                throw new ArgumentOutOfRangeException(nameof(algorithm));
            }

            byte[] saltBytes;
            using (var sha = SHA256.Create())
            {
                // Hashing turns a salt text of any length into 32 bytes, and a null salt hashes
                // like an empty one.
                saltBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(salt ?? string.Empty));
            }

            var cipher = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, BlockSize = 128, KeySize = 256 };
            // Key and IV are the first 32 and the next 16 bytes of one derived stream, so this
            // order must stay the same for earlier texts to decrypt.
            using (var derived = new Rfc2898DeriveBytes(passPhrase, saltBytes, 1000))
            {
                cipher.Key = derived.GetBytes(32);
                cipher.IV = derived.GetBytes(16);
            }

            return cipher;
        }
    }
}
