/*
 * Delegate that maps a byte array to a byte array, with a boolean encrypt flag.
 */
namespace GooglePlayGames.BasicApi
{
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
