using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save file's encryption: AES with a key of the game's own, the random IV stored before the
/// cipher text, all in Base64.
/// </summary>
public static class StringEncryption
{
	private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("GameData.txt save key"));

	public static string Encrypt(string plainText)
	{
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
			byte[] data = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
			return Convert.ToBase64String(data);
		}
	}

	/// <summary>
	/// Text that was not written by Encrypt decrypts to the empty string.
	/// </summary>
	public static string Decrypt(string cipherText)
	{
		try {
			byte[] data = Convert.FromBase64String(cipherText);
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				byte[] iv = new byte[16];
				Buffer.BlockCopy(data, 0, iv, 0, 16);
				return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv));
			}
		} catch (Exception) {
			return string.Empty;
		}
	}
}
