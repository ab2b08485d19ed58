/*
 * Contract pairing Cipher and Decipher, each mapping one string to another string.
 */
namespace Acquaint.Native.Droid.WebServices
{
    public interface ICryptoService
    {
        string Cipher(string stringToCipher);
        string Decipher(string stringToDecipher);
    }
}
