using System.Text;

namespace FenbeVex.Core.Utilities.Crypto {
	/// <summary>
	/// WARNING: not really recommended by not going to use anything fancy
	/// 
	/// NOTE: we converting the string to byte[] to byte[] and converting back.
	/// This will cause some issue with using "recently decrypted bytes"
	/// as something useful (see BuildDB.ReadVersionInfo)
	/// 
	/// This should be ok for our use case atm
	/// </summary>
	public class XOREncoder : ICryptoEncoder {
		byte[] key;

		Encoding encoding = new UTF8Encoding(false);

		/// <summary>
		/// The key repeats over the message: with a 3-byte key, byte 4 uses key[1]. An empty key
		/// throws on any non-empty message.
		/// </summary>
		public XOREncoder (byte[] key) {
			this.key = key;
		}

		/// <summary>
		/// Same XOR as Encrypt, so the same key undoes it. Input not made by Encrypt may decode to
		/// invalid UTF-8, which is replaced and lost.
		/// </summary>
		public string Decrypt (byte[] msgBytes) {
			var output = new byte[msgBytes.Length];
			for (int i = 0; i < msgBytes.Length; i++) {
				var m = msgBytes[i];
				var k = key[i % key.Length];
				output[i] = (byte) (m ^ k);
			}
			return encoding.GetString(output);
		}

		public byte[] Encrypt (string msg) {
			var msgBytes = encoding.GetBytes(msg);
			var output = new byte[msgBytes.Length];
			for (int i = 0; i < msgBytes.Length; i++) {
				var m = msgBytes[i];
				var k = key[i % key.Length];
				output[i] = (byte) (m ^ k);
			}
			return output;
		}
	}
}
