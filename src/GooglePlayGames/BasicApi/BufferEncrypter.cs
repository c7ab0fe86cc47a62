/*
 * Callback taking an encrypt flag and bytes, returning bytes.
 */
namespace GooglePlayGames.BasicApi
{
  public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
