/*
 * Encrypts the database password that PDAServer stores in DBConfig, and decrypts it for UEHelper:
 * TripleDES with a fixed key, text in and Base64 out.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PDAServer
{
    public class Security
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("PDAServer.DBConfig.PWD.1");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("PDA.PWD.");

        public string Encrypt(string value)
        {
            using (TripleDES des = TripleDES.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(value ?? "");
                return Convert.ToBase64String(des.CreateEncryptor(Key, IV).TransformFinalBlock(data, 0, data.Length));
            }
        }

        public string Decrypt(string value)
        {
            using (TripleDES des = TripleDES.Create())
            {
                byte[] data = Convert.FromBase64String(value ?? "");
                return Encoding.UTF8.GetString(des.CreateDecryptor(Key, IV).TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
