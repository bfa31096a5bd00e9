/*
 * Encrypts and decrypts strings with Windows DPAPI in the current-user scope. It uses an MD5 hash
 * of an entropy string as extra entropy and Base64 for the ciphertext text. Decrypt succeeds only
 * for the same user and the same entropy string that Encrypt used.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace lanneren.Drive
{
  public static class ProtectedDataHelper
  {
    private const string _defaultEntropy = "antisceptic";

    public static string Encrypt(string s, string entropy = _defaultEntropy)
    {
      var data = Encoding.UTF8.GetBytes(s);
      var saltBytes = GetHash(entropy);
      var enc = ProtectedData.Protect(data, saltBytes, DataProtectionScope.CurrentUser);
      return Convert.ToBase64String(enc);
    }

    public static string Decrypt(string s, string entropy = _defaultEntropy)
    {
      var data = Convert.FromBase64String(s);
      var saltBytes = GetHash(entropy);
      var dec = ProtectedData.Unprotect(data, saltBytes, DataProtectionScope.CurrentUser);
      return Encoding.UTF8.GetString(dec);
    }

    private static byte[] GetHash(string s)
    {
      byte[] hash;

      using (MD5 md5 = MD5.Create())
      {
        // MD5 turns any entropy string into a fixed 16-byte value.
        hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
      }

      return hash;
    }
  }
}
