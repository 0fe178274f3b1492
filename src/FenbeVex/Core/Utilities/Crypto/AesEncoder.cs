/*
 * Encrypts strings to bytes and decrypts them back, using AES with a key and IV held by each
 * instance. CreateAesEncoder derives both from a password and salt, while the bare constructor
 * keeps the random key and IV that AesManaged generates. Only an encoder holding the same key and
 * IV can read another's output.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenbeVex.Core.Utilities.Crypto {
	// https://codereview.stackexchange.com/questions/238203/encrypt-and-decrypt-with-c
	// https://security.stackexchange.com/questions/5783/is-iv-essential-to-be-hidden-when-aes-is-used
	public class AesEncoder : ICryptoEncoder {
		private AesManaged aes;
		private Encoding encoding = new UTF8Encoding(false);

		public AesEncoder () {
			this.aes = new AesManaged();
		}

		/// <summary>
		/// The salt must give at least 8 ASCII bytes, or Rfc2898DeriveBytes throws. Key bytes are
		/// drawn first, then IV bytes, so swapping the two calls changes both values. With default
		/// sizes this draws 32 key bytes and 16 IV bytes.
		/// </summary>
		public static AesEncoder CreateAesEncoder (string password, string salt) {
			var saltBytes = Encoding.ASCII.GetBytes(salt);

			// NOTE: this "salt" bytes should be saved somewhere
			var rgb = new Rfc2898DeriveBytes(password, saltBytes);
			var aesEnc = new AesEncoder();
			// will set key and IV
			byte[] key = rgb.GetBytes(aesEnc.aes.KeySize / 8);
			byte[] IV = rgb.GetBytes(aesEnc.aes.BlockSize / 8);		
			aesEnc.aes.Key = key;
			aesEnc.aes.IV = IV;
			return aesEnc;
		}

		/// <summary>
		/// Reads the whole decrypted stream as UTF-8, so the input must be complete ciphertext from
		/// the same key and IV.
		/// </summary>
		public string Decrypt (byte[] msgBytes) {
			using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV)) {
				using (var msDec = new MemoryStream(msgBytes))
				using (var csDecr = new CryptoStream(msDec, decryptor, CryptoStreamMode.Read))
				using (var srDecr = new StreamReader(csDecr, encoding)) {
					var decMessage = srDecr.ReadToEnd();
					return decMessage;
				}
			}
		}

		public byte[] Encrypt (string msg) {
			using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV)) {
				using (var msEnc = new MemoryStream())
				using (var csEnc = new CryptoStream(msEnc, encryptor, CryptoStreamMode.Write)) {
					var msgBytes = encoding.GetBytes(msg);
					csEnc.Write(msgBytes, 0, msgBytes.Length);
					// Writes the padded final block before ToArray; without it the last block
					// would be missing from the output.
					csEnc.FlushFinalBlock();
					var encMsgBytes = msEnc.ToArray();
					return encMsgBytes;
				}
			}
		}
	}
}
