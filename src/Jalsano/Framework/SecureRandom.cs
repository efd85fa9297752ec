using System;
using System.Security.Cryptography;

namespace Jalsano.Framework
{
    /// <summary>
    /// Random keys for one-off encryption of query strings.
    /// </summary>
    public class SecureRandom
    {
        public string GetRandomKey()
        {
            byte[] bytes = new byte[16];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}
