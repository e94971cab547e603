// Stand-in for ZPlayerPrefs (encrypted prefs): a small working replacement that stores through
// PlayerPrefs, with keys and values encrypted by AES under a key made from the password and salt
// given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] key, iv;

    public static void Initialize(string password, string salt)
    {
        using (var kdf = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt.PadRight(8, '.')), 1000, HashAlgorithmName.SHA256))
        {
            key = kdf.GetBytes(32);
            iv = kdf.GetBytes(16);
        }
    }

    static Aes Cipher()
    {
        if (key == null) throw new InvalidOperationException("ZPlayerPrefs is not initialized");
        var aes = Aes.Create();
        aes.Key = key; aes.IV = iv;
        return aes;
    }

    static string Encrypt(string plain)
    {
        using (var aes = Cipher())
        {
            var bytes = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    static string Decrypt(string cipher)
    {
        using (var aes = Cipher())
        {
            var bytes = Convert.FromBase64String(cipher);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    static string Read(string name)
    {
        var k = Encrypt(name);
        if (!PlayerPrefs.HasKey(k)) return null;
        try { return Decrypt(PlayerPrefs.GetString(k)); } catch (FormatException) { return null; } catch (CryptographicException) { return null; }
    }
    public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
    public static void Save() { PlayerPrefs.Save(); }

    public static void SetInt(string name, int value) { SetString(name, value.ToString()); }
    public static void SetString(string name, string value) { PlayerPrefs.SetString(Encrypt(name), Encrypt(value)); }
    public static int GetInt(string name, int defaultValue = 0) { return int.TryParse(Read(name), out var v) ? v : defaultValue; }
    // The third argument (whether the key is stored encrypted) changes nothing here: every key is.
    public static int GetInt(string name, int defaultValue, bool isEncrypted) { return GetInt(name, defaultValue); }
    public static string GetString(string name, string defaultValue = "") { return Read(name) ?? defaultValue; }
}
