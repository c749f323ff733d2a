using System.Text;

/// <summary>
/// Symmetric cipher for the save file: the same call encrypts and decrypts.
/// </summary>
public static class EncryptorDecryptor
{
    static readonly string key = "CatchCash";

    public static string EncryptDecrypt(string text)
    {
        var result = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            result.Append((char)(text[i] ^ key[i % key.Length]));
        }
        return result.ToString();
    }
}
