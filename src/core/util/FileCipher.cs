/*
 * Encrypts a file into a salted, password-keyed AES format and decrypts such files back, either to
 * another file or to a byte array; ReadLicense uses the byte-array form to check a licence file.
 * The written layout is a 16-byte PBKDF2 salt, then a 16-byte IV, then AES-128-CBC ciphertext of
 * Deflate-compressed content. Both decrypt methods read those 32 header bytes back in the same
 * order before deriving the key.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using CytoDetectViewer.common;

namespace CytoDetectViewer.core.util
{
    public class FileCipher
    {

        /// <summary>
        /// Shared passwords for the cipher methods; ReadLicense decrypts the licence file with
        /// COMMON_KEY2.
        /// </summary>
        public const string COMMON_KEY1 = "<COMMON_KEY1>";
        public const string COMMON_KEY2 = "<COMMON_KEY2>";

        /// <summary>
        /// LicenseファイルのUUIDキーを取得する
        /// </summary>
        public static bool ReadLicense(string myUuid)
        {
            bool license = false;
            string filepath = Path.Combine(Globals.AppLicenseFolder, "License");
            // A missing licence file is no licence.
            if (!File.Exists(filepath))
            {
                return false;
            }
            // A decryption failure is logged inside FileDecrypt and comes back as an empty array,
            // not as an exception.
            byte[] byteFile = FileCipher.FileDecrypt(filepath, FileCipher.COMMON_KEY2);

            //読み込んだファイルをASCIIとして文字列に変換する
            string file_uuid = System.Text.Encoding.ASCII.GetString(byteFile);

            //UUIDを読んで異なる場合は処理を終了する
            if (myUuid == file_uuid)
            {
                // Reached only when the decoded text equals myUuid exactly; string == compares
                // ordinally and is case-sensitive, so any extra characters in the file prevent a
                // match.
                license = true;
            }

            return license;
        }

        /// <summary>
        /// 解析結果の暗号化出力（パスワードは解析パスとして、16文字以上を指定すること）
        /// </summary>
        public static bool FileEncrypt(string FilePath, string OutFilePath, string Password)
        {
            int len;
            byte[] Buffer = new byte[4096];

            using (var OutFs = new FileStream(OutFilePath, FileMode.Create, FileAccess.Write))
            using (var RijndaelProvider = new AesManaged())
            {
                RijndaelProvider.BlockSize = 128;
                RijndaelProvider.KeySize = 128;
                RijndaelProvider.Mode = CipherMode.CBC;
                RijndaelProvider.Padding = PaddingMode.PKCS7;

                // Generates a random 16-byte salt and derives a 16-byte key from the password with
                // the class's default iteration count; decryption rebuilds the same key only from
                // the same password and salt.
                var rfc2898 = new Rfc2898DeriveBytes(Password, 16);
                var bytSalt = new byte[16];
                bytSalt = rfc2898.Salt;

                byte[] deriveBytes = rfc2898.GetBytes(16);

                RijndaelProvider.Key = deriveBytes;
                // A fresh random IV per file, kept in the header so decryption can recover it.
                RijndaelProvider.GenerateIV();

                using (var Transform = RijndaelProvider.CreateEncryptor(RijndaelProvider.Key, RijndaelProvider.IV))
                using (var OutCs = new CryptoStream(OutFs, Transform, CryptoStreamMode.Write))
                {
                    // Written straight to OutFs before any data passes through the CryptoStream,
                    // so the salt and IV occupy bytes 0–31 and the ciphertext starts at offset 32.
                    OutFs.Write(bytSalt, 0, 16);
                    OutFs.Write(RijndaelProvider.IV, 0, 16);

                    // Compression happens before encryption; disposing dfStream flushes the last
                    // compressed bytes into the CryptoStream, whose disposal then writes the final
                    // PKCS7-padded block, so this nesting order matters.
                    using (var dfStream = new DeflateStream(OutCs, CompressionMode.Compress))
                    using (var ifs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                    {
                        while ((len = ifs.Read(Buffer, 0, 4096)) > 0)
                        {
                            dfStream.Write(Buffer, 0, len);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ダウンロード後ファイルの復号メソッドを実行する(文字列形式で復号ファイルを取得する)
        /// </summary>
        public static byte[] FileDecrypt(string FilePath, string Password)
        {
            // Stays 0 if any step below throws, which makes the method return an empty array.
            int len = 0;
            byte[] Buffer = new byte[4096];

            using (var ifs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            using (var RijndaelProvider = new AesManaged())
            {
                try
                {
                    RijndaelProvider.BlockSize = 128;
                    RijndaelProvider.KeySize = 128;
                    RijndaelProvider.Mode = CipherMode.CBC;
                    RijndaelProvider.Padding = PaddingMode.PKCS7;

                    // ファイルから塩を取り出す
                    var bytSalt = new byte[16];
                    ifs.Read(bytSalt, 0, 16);

                    // IVを取り出す
                    var bytIv = new byte[16];
                    ifs.Read(bytIv, 0, 16);
                    RijndaelProvider.IV = bytIv;

                    // パスワードから共通鍵を得る
                    var rfc2898 = new Rfc2898DeriveBytes(Password, bytSalt);
                    var deriveBytes = rfc2898.GetBytes(16);

                    RijndaelProvider.Key = deriveBytes;

                    using (var Transform = RijndaelProvider.CreateDecryptor(RijndaelProvider.Key, RijndaelProvider.IV))
                    {
                        using (var cs = new CryptoStream(ifs, Transform, CryptoStreamMode.Read))
                        using (var dfs = new DeflateStream(cs, CompressionMode.Decompress))
                        {
                            // A single Read of at most 4096 bytes, so only the first chunk of
                            // decompressed content is returned; this overload suits small files
                            // such as the licence.
                            len = dfs.Read(Buffer, 0, 4096);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Every exception type is caught and only logged; the caller gets an empty
                    // array instead.
                    Logger.Instance.Error(e.Message, e);
                }
            }

            // Copies only the bytes actually read: for example, a 36-byte plaintext gives len 36
            // and a 36-byte result.
            byte[] buff = new byte[len];
            if (len > 0)
            {
                System.Array.Copy(Buffer, 0, buff, 0, len);
            }
            return buff;
        }
        /// <summary>
        /// 実ファイルへの復号化
        /// (ダウンロードの復号化が当てはまります)
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns>true：正常終了　false：エラー終了</returns>
        public static bool FileDecrypt(string FilePath, string OutFilePath, string Password)
        {
            int len;
            byte[] Buffer = new byte[4096];

            // Opened before the input and outside the try, so the output file is created or
            // truncated even if decryption fails later.
            using (var OutFs = new FileStream(OutFilePath, FileMode.Create, FileAccess.Write))
            using (var ifs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            using (var RijndaelProvider = new AesManaged())
            {
                try
                {
                    RijndaelProvider.BlockSize = 128;
                    RijndaelProvider.KeySize = 128;
                    RijndaelProvider.Mode = CipherMode.CBC;
                    RijndaelProvider.Padding = PaddingMode.PKCS7;

                    // ファイルから塩を取り出す
                    var bytSalt = new byte[16];
                    ifs.Read(bytSalt, 0, 16);

                    // IVを取り出す
                    var bytIv = new byte[16];
                    ifs.Read(bytIv, 0, 16);
                    RijndaelProvider.IV = bytIv;

                    // パスワードから共通鍵を得る
                    var rfc2898 = new Rfc2898DeriveBytes(Password, bytSalt);
                    var deriveBytes = rfc2898.GetBytes(16);

                    RijndaelProvider.Key = deriveBytes;

                    using (var Transform = RijndaelProvider.CreateDecryptor(RijndaelProvider.Key, RijndaelProvider.IV))
                    using (var cs = new CryptoStream(ifs, Transform, CryptoStreamMode.Read))
                    using (var dfs = new DeflateStream(cs, CompressionMode.Decompress))
                    {
                        // Streams the whole decompressed content in 4096-byte chunks, unlike the
                        // byte-array overload.
                        while ((len = dfs.Read(Buffer, 0, 4096)) > 0)
                        {
                            OutFs.Write(Buffer, 0, len);
                        }
                    }
                }
                catch (CryptographicException e)
                {
                    // A wrong password or corrupt ciphertext raises CryptographicException; the
                    // partial output is closed first so its open handle does not block
                    // File.Delete.
                    OutFs.Close();
                    File.Delete(OutFilePath);

                    Logger.Instance.Error(e.Message, e);
                    // Only CryptographicException becomes false; other exceptions, such as invalid
                    // Deflate data, propagate to the caller.
                    return false;
                }
            }
            return true;
        }
    }
}
