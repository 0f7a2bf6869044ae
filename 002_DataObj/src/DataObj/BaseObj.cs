/*
 * Gives each data object its own random key pair for encript and decript, and a virtual InitData
 * hook that subclasses override to load from a dictionary.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace DataObj
{
    public class BaseObj
    {
        private int _keyA;
        private int _keyB;

        public BaseObj() {
            byte[] bytes = new byte[8];
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            rng.GetBytes(bytes);
            // _keyA falls in 0 to 9998 and _keyB in 0 to 998.
            _keyA = (int)(BitConverter.ToUInt32(bytes, 0) % 9999);
            _keyB = (int)(BitConverter.ToUInt32(bytes, 4) % 999);  
        }

        protected int encript(int value) {
            value = value ^ _keyA;
            return value - _keyB;
        }

        /// <summary>
        /// Undoes encript step by step: with _keyA 5 and _keyB 3, 12 encrypts to 12^5 = 9, then 9-3
        /// = 6, and 6 decrypts to 9, then 9^5 = 12.
        /// </summary>
        protected int decript(int value) {
            value = value + _keyB;
            return value ^ _keyA;
        }

        public virtual void InitData(IDictionary data){
        }
    }
}
