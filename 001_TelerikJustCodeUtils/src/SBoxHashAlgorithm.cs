/*
 * Exposes SBoxHash through HashAlgorithm: HashCore chains each incoming block into hashValue,
 * Initialize resets it, and HashFinal emits its eight bytes.
 */
using System;
using System.Security.Cryptography;

namespace Telerik.JustCode.Utils
{
    public class SBoxHashAlgorithm : HashAlgorithm
    {
        private ulong hashValue = SBoxHash.INITIAL_VALUE;

        public override void Initialize()
        {
            hashValue = SBoxHash.INITIAL_VALUE;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            hashValue = SBoxHash.UpdateHash(array, ibStart, cbSize, hashValue);
        }

        protected override byte[] HashFinal()
        {
            // Byte order follows BitConverter.IsLittleEndian.
            return BitConverter.GetBytes(hashValue);
        }
    }
}
