/*
 * Stores strings as files in the Settings folder. Each file name is the SHA-256 hex of the entry
 * name plus ".protected", and each file holds a 16-byte IV followed by the AES-CBC ciphertext. The
 * key is hashed again on every call, so any change to the device id or the user name makes older
 * files unreadable.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // Data kept AES-encrypted in the settings folder, with a key made from the device id and the user's account name:
    // another user or another device cannot read it back.
    public class ProtectedDataService : IProtectedDataService
    {
        /// <summary>
        /// SHA-256 gives 32 bytes, so AES uses a 256-bit key.
        /// </summary>
        static byte[] Key => SHA256.HashData(Encoding.UTF8.GetBytes(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + "/" + Environment.UserName));

        static string PathOf(string name)
        {
            // Hashing the name keeps any characters it contains out of the file name and makes
            // names 64 hex digits long.
            var file = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name))) + ".protected";
            return Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(), file);
        }

        public async Task SaveAsync(string name, string data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // Aes.Create supplies a fresh IV, which is stored in front of the ciphertext.
                var encrypted = aes.EncryptCbc(Encoding.UTF8.GetBytes(data), aes.IV);
                // Creates the Settings folder if it does not exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
                await File.WriteAllBytesAsync(PathOf(name), aes.IV.Concat(encrypted).ToArray());
            }
        }

        public async Task<string> LoadAsync(string name)
        {
            if (!File.Exists(PathOf(name)))
            {
                // An entry that was never saved reads as null.
                return null;
            }
            var stored = await File.ReadAllBytesAsync(PathOf(name));
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                try
                {
                    // The first 16 bytes are the IV and the rest is the ciphertext, as SaveAsync
                    // wrote them.
                    return Encoding.UTF8.GetString(aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16)));
                }
                catch (CryptographicException)
                {
                    // A decryption failure, which a different key usually causes, reads as null,
                    // like a missing entry.
                    return null;
                }
            }
        }

        public void Remove(string name)
        {
            CDI.Resolve<IApplicationEnvironmentService>().RemoveFileIfExists(PathOf(name));
        }
    }
}
