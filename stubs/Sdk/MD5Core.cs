// Stand-in for the managed MD5Core class (MD5NS): hands on to System.Security.Cryptography.MD5; 32 hex digits, upper case.
using System;
using System.Security.Cryptography;
using System.Text;

namespace MD5NS
{
    public static class MD5Core
    {
        public static string GetHashString(string input, Encoding encoding)
        {
            return Convert.ToHexString(MD5.HashData(encoding.GetBytes(input)));
        }
    }
}
