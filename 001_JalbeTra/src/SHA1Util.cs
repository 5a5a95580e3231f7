/*
 * Hashes a string's UTF-8 bytes with SHA-1 and returns the digest as a lowercase hex string.
 */
using System.Security.Cryptography;
using System.Text;

namespace JalbeTra
{
	public static class SHA1Util
	{
		public static string SHA1HashStringForUTF8String(string s)
		{
			using (SHA1 sha1 = SHA1.Create())
			{
				// GetBytes throws on a null string, and an empty string hashes zero bytes.
				byte[] bytes = Encoding.UTF8.GetBytes(s);

				byte[] hashBytes = sha1.ComputeHash(bytes);

				return HexStringFromBytes(hashBytes);
			}
		}

		public static string HexStringFromBytes(byte[] bytes)
		{
			var sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				// "x2" gives two lowercase digits per byte, so byte 10 becomes "0a" and a 20-byte
				// digest becomes 40 characters.
				var hex = b.ToString("x2");
				sb.Append(hex);
			}
			return sb.ToString();
		}
	}
}
