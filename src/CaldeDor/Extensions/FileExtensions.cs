/*
 * Hashes a file's content with MD5 or SHA-1 and returns uppercase hex without dashes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CaldeDor.Extensions {
  public static class FileExtensions {
    public static string GetMD5(this FileInfo file) {
      using var md5 = new MD5CryptoServiceProvider();
      byte[] hash;
      // FileShare.ReadWrite allows reading a file that another process holds open for writing.
      using (var fileStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
        hash = md5.ComputeHash(fileStream);
      }
      // BitConverter gives dash-separated hex pairs, which are joined here.
      return BitConverter.ToString(hash).Replace("-", "");
    }

    public static string GetSH1(this FileInfo file) {
      byte[] hash;
      using var sha1 = new SHA1CryptoServiceProvider();
      using (var fileStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
        hash = sha1.ComputeHash(fileStream);
      }
      return BitConverter.ToString(hash).Replace("-", "");
    }
  }
}
