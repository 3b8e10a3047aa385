/*
 * Converts strings to Base64 text of QuickLZ-compressed UTF-8 bytes, and back again.
 * CompressString and DecompressString wrap Compress and Decompress, which hand byte arrays to
 * QuickLZ at level 1. GetBytes and GetString copy raw UTF-16 chars to and from bytes without
 * compressing them.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
 public class ZipHelper
{
     /// <summary>
     /// 压缩一个字符中输出压缩后base64字符串
     /// </summary>
     /// <param name="rawString"></param>
     /// <returns></returns>
     public static string CompressString(string rawString)        {
         if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)            {

             // Null and empty input both give an empty string, so a round trip turns null into
             // empty.
             return string.Empty;
         }

         byte[] rawData = System.Text.Encoding.UTF8.GetBytes(rawString);

         byte[] zippedData = Compress(rawData);
         return Convert.ToBase64String(zippedData);
     }

     /// <summary>
     /// QuickLZ 解压缩 input是base64字符串
     /// </summary>
     /// <param name="zippedString"></param>
     /// <returns></returns>
     public static string DecompressString(string zippedString)        {

         if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)            {

             return string.Empty;
         }

         // Input that is not valid Base64 throws FormatException here.
         byte[] zippedData = Convert.FromBase64String(zippedString);

         byte[] rawData = Decompress(zippedData);


         // UTF-8 decoding mirrors CompressString, so this reverses only its output.
         return System.Text.Encoding.UTF8.GetString(rawData, 0, rawData.Length); 
     }

    //QuickLZ压缩
     public static  byte[] Compress(byte[] rawData)        {
         return QuickLZ.compress(rawData,1);
     }

     public static byte[] Decompress(byte[] zippedData)        {
         return QuickLZ.decompress(zippedData);
     }

    public static byte[] GetBytes(string str)
       {
           // Each char takes two bytes, so "ab" gives 4 bytes.
           byte[] bytes = new byte[str.Length * sizeof(char)];
           System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
           return bytes;
       }
  
       public static string GetString(byte[] bytes)
       {
           // Two bytes make one char, so 4 bytes give 2 chars.
           char[] chars = new char[bytes.Length / sizeof(char)];
           System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
           return new string(chars);
       }
  
}
