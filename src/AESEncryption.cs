/*
 * Encrypts and decrypts data with a password, using AES-128 in CBC mode with PKCS7 padding. The
 * output is the eight ASCII bytes "Salted__", then an 8-byte random salt, then the ciphertext. The
 * key and IV are never stored: both Encrypt and Decrypt derive them from the password and salt
 * with MD5, so the two derivations must match byte for byte. The string overloads only wrap the
 * byte overloads with UTF-8 and Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public static class AESEncryption{

    /// <summary>
    /// Fills a new array of the requested length from the cryptographic random generator. Encrypt
    /// uses it for the 8-byte salt, so the same password and plaintext give different output on
    /// each call.
    /// </summary>
    private static byte[] randomBytes(int size){
        byte[] b = new byte[size];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create()){
            rng.GetBytes(b);
        }
        return b;
    }

    public static string Encrypt(string plainText, string password){
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        byte[] encryptedBytes = Encrypt(plainTextBytes, password);
        return Convert.ToBase64String(encryptedBytes);
    }

    public static byte[] Encrypt(byte[] plainTextBytes, string password){
        byte[] salt = randomBytes(8);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

        MD5 md5 = MD5.Create();

        // The key material is the password bytes followed by the salt; with the 3-byte password
        // "abc" this buffer is 11 bytes long.
        int passwordPlusSaltLength = passwordBytes.Length + salt.Length;
        byte[] passwordPlusSalt = new byte[passwordPlusSaltLength];

        Buffer.BlockCopy(passwordBytes, 0, passwordPlusSalt, 0, passwordBytes.Length);
        Buffer.BlockCopy(salt, 0, passwordPlusSalt, passwordBytes.Length, salt.Length);

        // The 16-byte MD5 of password plus salt becomes the AES key, which matches the 128-bit
        // KeySize set below.
        byte[] hash = md5.ComputeHash(passwordPlusSalt);

        byte[] hashPlus = new byte[hash.Length + passwordPlusSaltLength];
        Buffer.BlockCopy(hash, 0, hashPlus, 0, hash.Length);
        Buffer.BlockCopy(passwordPlusSalt, 0, hashPlus, hash.Length, passwordPlusSalt.Length);

        // The IV is the MD5 of key, password and salt together; for "abc" that input is 16 + 11 =
        // 27 bytes, and the hash again gives 16 bytes to match the 128-bit block size.
        byte[] iv = md5.ComputeHash(hashPlus);

        md5.Clear();
        md5 = null;


        AesManaged aes = new AesManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.KeySize = 128;
        aes.BlockSize = 128;
        aes.Key = hash;
        aes.IV = iv;
        byte[] encryptedBytes = null;

        using (ICryptoTransform encryptor = aes.CreateEncryptor()){
            using (MemoryStream memStr = new MemoryStream()){
                using (CryptoStream cryptoStr = new CryptoStream(memStr, encryptor, CryptoStreamMode.Write)){
                    cryptoStr.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // FlushFinalBlock writes the last padded block; reading memStr before it would
                    // drop up to 16 bytes of ciphertext. PKCS7 always adds padding, so both 20 and
                    // 32 plaintext bytes grow to the next multiple of 16 (32 and 48).
                    cryptoStr.FlushFinalBlock();
                    encryptedBytes = memStr.ToArray();
                    cryptoStr.Close();
                }
                memStr.Close();
            }
        }

        aes.Clear();

        // The result is 8 marker bytes, 8 salt bytes, then the ciphertext, so 32 bytes of
        // ciphertext give a 48-byte result.
        int totalLength = encryptedBytes.Length + 8 + 8;

        byte[] saltedBytes = Encoding.UTF8.GetBytes("Salted__");

        byte[] total = new byte[totalLength];
        Buffer.BlockCopy(saltedBytes, 0, total, 0, saltedBytes.Length);
        Buffer.BlockCopy(salt, 0, total, 8, salt.Length);
        Buffer.BlockCopy(encryptedBytes, 0, total, 16, encryptedBytes.Length);

        return total;
    }

    /// <summary>
    /// Compares length bytes of a, starting at a_offset, with b, starting at b_offset. It returns
    /// false rather than throwing when either array is too short to hold that range.
    /// </summary>
    private static bool IsDataEqual(byte[] a, int a_offset, byte[] b, int b_offset, int length)
    {
        if((a.Length - a_offset) < length){
            return false;
        }
        if((b.Length - b_offset) < length){
            return false;
        }
        for(int i = 0; i < length; i ++){
            if(a[i + a_offset] != b[i + b_offset]){
                return false;
            }
        }
        return true;
    }

    public static string Decrypt(string encryptedBase64Text, string password){
        byte[] encryptedBytes = Convert.FromBase64String(encryptedBase64Text);
        byte[] plainTextBytes = Decrypt(encryptedBytes, password);
        // A null from the byte overload, which means decryption failed, passes through as null
        // instead of being decoded.
        return plainTextBytes == null ? null : Encoding.UTF8.GetString(plainTextBytes);
    }

    public static byte[] Decrypt(byte[] encrypted, string password){
        try{
            bool hasSalt = false;
            byte[] salt = null;
            byte[] ciphertextBytes;
            // Only inputs longer than 16 bytes can hold the marker, the salt and at least one
            // ciphertext byte; an input of exactly 16 bytes is treated as unsalted ciphertext.
            if(encrypted.Length > 16){
                byte[] saltedBytes = Encoding.UTF8.GetBytes("Salted__");
                if(IsDataEqual(encrypted, 0, saltedBytes, 0, 8)){
                    hasSalt = true;
                    salt = new byte[8];
                    Buffer.BlockCopy(encrypted, 8, salt, 0, 8);
                }
            }

            if(hasSalt){
                int ciphertextLength = encrypted.Length - 16;
                ciphertextBytes = new byte[ciphertextLength];
                Buffer.BlockCopy(encrypted, 16, ciphertextBytes, 0, ciphertextLength);
            }else{
                // Without the marker, the whole input is ciphertext and the salt is empty. The key
                // then becomes the MD5 of the password alone, and the IV the MD5 of key plus
                // password.
                salt = new byte[0];
                ciphertextBytes = encrypted;
            }

            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

            MD5 md5 = MD5.Create();
            
            // This derivation must stay identical to the one in Encrypt: any change in byte order
            // or hash makes existing ciphertext undecryptable.
            int passwordPlusSaltLength = passwordBytes.Length + salt.Length;
            byte[] passwordPlusSalt = new byte[passwordPlusSaltLength];

            Buffer.BlockCopy(passwordBytes, 0, passwordPlusSalt, 0, passwordBytes.Length);
            Buffer.BlockCopy(salt, 0, passwordPlusSalt, passwordBytes.Length, salt.Length);

            byte[] hash = md5.ComputeHash(passwordPlusSalt);

            byte[] hashPlus = new byte[hash.Length + passwordPlusSaltLength];
            Buffer.BlockCopy(hash, 0, hashPlus, 0, hash.Length);
            Buffer.BlockCopy(passwordPlusSalt, 0, hashPlus, hash.Length, passwordPlusSalt.Length);


            byte[] iv = md5.ComputeHash(hashPlus);
            md5.Clear();
            md5 = null;


            AesManaged aes = new AesManaged();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = 128;
            aes.BlockSize = 128;
            aes.Key = hash;
            aes.IV = iv;

            byte[] plainTextBytes = null;
            
            using (ICryptoTransform decryptor = aes.CreateDecryptor()){
                using (MemoryStream memStr = new MemoryStream()){
                    using (CryptoStream cryptoStr = new CryptoStream(memStr, decryptor, CryptoStreamMode.Write)){
                        cryptoStr.Write(ciphertextBytes, 0, ciphertextBytes.Length);
                        cryptoStr.FlushFinalBlock();
                        plainTextBytes = memStr.ToArray();
                        cryptoStr.Close();
                    }
                    memStr.Close();
                }
            }
            aes.Clear();

            return plainTextBytes;
        }catch(Exception){
            return null;
        }
    }

}
