using System.Text;

namespace FenbeVex.Core.Utilities.Crypto {
	/// <summary>
	/// Encoder that will convert the message to byte[] and vice-versa.
	///
	/// This is to be used as a drop-in replacement for working with
	/// text/binary file conversion
	/// </summary>
	public class DummyEncoder : ICryptoEncoder {
		private Encoding encoding = new UTF8Encoding(false);

		/// <summary>
		/// No encryption: Decrypt(Encrypt(s)) returns s. Bytes that are not valid UTF-8 decode to
		/// replacement characters.
		/// </summary>
		public string Decrypt (byte[] msgBytes) {
			return encoding.GetString(msgBytes);
		}

		public byte[] Encrypt (string msg) {
			return encoding.GetBytes(msg);
		}
	}
}
