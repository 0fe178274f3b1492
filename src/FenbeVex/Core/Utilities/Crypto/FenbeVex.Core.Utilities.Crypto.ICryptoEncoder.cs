/*
 * Encrypts a string to bytes and decrypts bytes back to a string.
 */
namespace FenbeVex.Core.Utilities.Crypto
{
    public interface ICryptoEncoder
    {
        string Decrypt(byte[] msgBytes);
        byte[] Encrypt(string msg);
    }
}
