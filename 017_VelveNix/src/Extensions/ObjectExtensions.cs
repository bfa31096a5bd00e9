/*
 * Hashes an object by serializing it with DataContractSerializer for its runtime type and hashing
 * those bytes with a new HashAlgorithm of type T; GetMD5Hash picks MD5. A null instance throws at
 * GetType.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;


namespace VelveNix.Extensions
{
  internal static class ObjectExtensions
  {
    public static string GetMD5Hash(this object instance)
    {
      return GetHash<MD5CryptoServiceProvider>(instance);
    }

    public static string GetHash<T>(this object instance) where T : HashAlgorithm, new()
    {
      var cryptoServiceProvider = new T();
      return ComputeHash(instance, cryptoServiceProvider);
    }

    private static string ComputeHash<T>(object instance, T cryptoServiceProvider) where T : HashAlgorithm, new()
    {
      var serializer = new DataContractSerializer(instance.GetType());

      using var objectMemoryStream = new MemoryStream();

      serializer.WriteObject(objectMemoryStream, instance);

      cryptoServiceProvider.ComputeHash(objectMemoryStream.ToArray());

      // BitConverter gives pairs like "AB-CD"; dropping the dashes yields plain uppercase hex.
      return BitConverter.ToString(cryptoServiceProvider.Hash).Replace("-", "");
    }
  }
}
