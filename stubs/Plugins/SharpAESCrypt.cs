// Stand-in for the SharpAESCrypt add-on (AES Crypt file encryption), handed on to System.Security.Cryptography.
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace SharpAESCrypt
{
    public class SharpAESCrypt
    {
        // File: random salt (16 bytes), random IV (16), password check (16), then the AES-256-CBC ciphertext.
        // The key and the password check come from Rfc2898DeriveBytes(password, salt).
        const int Iterations = 10000;

        // fileVersion (and skipFileSizeCheck below): the add-on's format options; this stand-in has one format.
        public static void Encrypt(string password, string inputfile, string outputfile, int fileVersion)
        {
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
                random.GetBytes(iv);
            }
            byte[] check;
            using (Aes aes = CreateAes(password, salt, iv, out check))
            using (FileStream output = File.Create(outputfile))
            {
                output.Write(salt, 0, 16);
                output.Write(iv, 0, 16);
                output.Write(check, 0, 16);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (FileStream input = File.OpenRead(inputfile))
                    input.CopyTo(crypto);
            }
        }

        // A wrong password fails the check and throws CryptographicException before anything is written.
        public static void Decrypt(string password, string inputfile, string outputfile, bool skipFileSizeCheck, int fileVersion)
        {
            using (FileStream input = File.OpenRead(inputfile))
            {
                BinaryReader reader = new BinaryReader(input);
                byte[] salt = reader.ReadBytes(16);
                byte[] iv = reader.ReadBytes(16);
                byte[] stored = reader.ReadBytes(16);
                byte[] check;
                using (Aes aes = CreateAes(password, salt, iv, out check))
                {
                    if (!check.SequenceEqual(stored))
                        throw new CryptographicException("Invalid password or corrupted file");
                    using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    using (FileStream output = File.Create(outputfile))
                        crypto.CopyTo(output);
                }
            }
        }

        static Aes CreateAes(string password, byte[] salt, byte[] iv, out byte[] check)
        {
            byte[] bytes = new Rfc2898DeriveBytes(password, salt, Iterations).GetBytes(48);
            Aes aes = Aes.Create();
            aes.Key = bytes.Take(32).ToArray();
            aes.IV = iv;
            check = bytes.Skip(32).ToArray();
            return aes;
        }
    }
}
