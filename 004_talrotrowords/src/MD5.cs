using System;
using System.Text;

namespace talrotro.words
{
    public class MD5
    {
        //文本的 UTF-8 字节的 SHA-1，小写十六进制
        public static string SHA1(string s)
        {
            using (var sha = System.Security.Cryptography.SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(s));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
