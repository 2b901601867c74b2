using System.Security.Cryptography;
using System.Text;

public static class CodingHelper
{
    /// <summary>
    /// Lower-case hex MD5 of the text's UTF-8 bytes.
    /// </summary>
    public static string Md5Sum(string text)
    {
        return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
