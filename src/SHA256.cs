/*
 * Provides two HMAC-SHA256 helpers. Encrypt encodes its inputs as UTF-8 and returns 64 lowercase
 * hex characters, while CreateToken encodes them as ASCII and returns 44 Base64 characters. A null
 * secret is treated as an empty key in both.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
public class SHA256{
      public static string Encrypt(string message,string secret){
         secret = secret ?? "";
 
         Encoding encoding = new UTF8Encoding();
         byte[] keyByte = encoding.GetBytes(secret);

         byte[] messageBytes = encoding.GetBytes(message);
         using(var hmacsha256=new HMACSHA256(keyByte))
         {
              Debuger.Log("hmacsha256"+hmacsha256);
             byte[] hashmessage=hmacsha256.ComputeHash(messageBytes);
             StringBuilder sb=new StringBuilder();
             for(int i=0;i<hashmessage.Length;i++)
             {
                 // Each of the 32 hash bytes becomes two lowercase hex digits.
                 sb.Append(hashmessage[i].ToString("x2"));
             }
             return sb.ToString();
         }
      }

       public static String CreateToken(String message, String secret){
         secret = secret ?? "";
         // ASCII encoding turns non-ASCII characters into '?', so such input hashes differently
         // than it does in Encrypt.
         Encoding encoding =  new ASCIIEncoding();
         byte[] keyByte = encoding.GetBytes(secret);
         byte[] messageBytes = encoding.GetBytes(message);
         using (System.Security.Cryptography.HMACSHA256 hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
         {
             byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
             return Convert.ToBase64String(hashmessage);
         }
     }
}
