/*
 * Holds static shared state, two parallel sets of SQL Server helpers and a password-based string
 * cipher. Helpers ending in _f open a new SqlConnection from str_f_connection, and those ending in
 * _l open one from str_l_connection. Each runs the given SQL text and returns rows affected, a
 * scalar as an int or a string, or a DataTable. No helper rethrows: on any exception it appends
 * the message and stack trace to its own error text file through txt_yaz and returns a default
 * value. Encrypt and Decrypt turn strings into Base64 ciphertext and back with Rijndael, deriving
 * the key and IV from a password.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.IO;
using System.Data;

using System.Security.Cryptography;
using System.Data.SqlClient;


using UnityObjects;

namespace LogoTransfer
{
    public class _main
    {
        /////////////////////////////////////////////
        public static string s_kadi;
        public static string s_sifre;
        public static string s_sunucu;
        public static string s_db;
        /////////////////////////////////////////////
        public static string str_f_connection;
        /// <summary>
        /// Every _f helper reads str_f_connection and every _l helper reads str_l_connection at
        /// call time. If either is unset or invalid, Open throws inside the helper's try, so the
        /// call is logged and returns its default instead of failing.
        /// </summary>
        public static string str_l_connection;
       
       
        public static string t_kadi;
        public static string t_sifre;
        public static string t_firmano;
        /// <summary>
        /// Starts as an empty string, whereas the other fields here that have no initializer start
        /// as null.
        /// </summary>
        public static string t_donemno = String.Empty;

        public static string s_f_kadi;
        public static string s_f_sifre;
        public static string s_f_sunucu ;
        /// <summary>
        /// Also starts as an empty string rather than null.
        /// </summary>
        public static string s_f_db = String.Empty;

        /// <summary>
        /// Appends one timestamped entry to the named text file, creating the file if it does not
        /// exist; a relative name resolves against the process's current directory.
        /// </summary>
        public static void txt_yaz(string data, string dosya_adi)
        {
            FileInfo f = new FileInfo(dosya_adi);
            StreamWriter writer;

            if (f.Exists) { writer = f.AppendText(); }
            else { writer = f.CreateText(); }

            // Each entry opens with a blank line and a dd.MM.yyyy HH:mm:ss stamp followed by "::",
            // which keeps repeated failures separable within one file.
            writer.WriteLine("\n" + System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "::\n");
            writer.WriteLine(data);
            writer.Close();
        }

        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQuery. On exception the result is
        /// still 0, so a caller sees 0 both for a statement touching no rows and for a failure,
        /// which is recorded in err_komutcalistir_f.txt.
        /// </summary>
        public static int komutcalistir_f(string sql_str)
        {
            int results = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(str_f_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); results = cmd.ExecuteNonQuery(); con.Close();
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_f.txt");
                return results;
            }
        }
        public static int komutcalistir_int_f(string sql_str)
        {
            int results = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(str_f_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    // ExecuteScalar yields the first column of the first row, null when there are
                    // no rows and DBNull for a SQL NULL.
                    con.Open(); object obj = cmd.ExecuteScalar(); con.Close();
                    if (obj == null) { results = 0; }
                    else
                    {
                        // The scalar is parsed from its text form. For example, 42 gives 42, while
                        // DBNull (text ""), 42.00 from a decimal column, or a bigint such as
                        // 3000000000 fail TryParse and give 0.
                        if (!int.TryParse(obj.ToString(), out results)) { results = 0; }
                    }
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_int_f.txt");
                return results;
            }
        }
        /// <summary>
        /// Returns the scalar as text. No rows and SQL NULL both become "", since DBNull also
        /// prints as an empty string. An exception also gives "", and this log entry carries no SQL
        /// text.
        /// </summary>
        public static string komutcalistir_str_f(string sql_str)
        {
            object obj;
            try
            {
                using (SqlConnection con = new SqlConnection(str_f_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); obj = cmd.ExecuteScalar(); con.Close();
                    if (obj == null) { obj = ""; }
                    return obj.ToString();
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace, "err_komutcalistir_str_f.txt");
                obj = "";
                return obj.ToString();

            }
        }
        /// <summary>
        /// Loads the query result into a new DataTable. The table is created before the try and
        /// returned from both paths, so the result is never null, and an error yields an empty or
        /// partly loaded table.
        /// </summary>
        public static System.Data.DataTable komutcalistir_dt_f(string sql_str)
        {
            System.Data.DataTable results = new System.Data.DataTable();
            try
            {
                using (SqlConnection con = new SqlConnection(str_f_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); System.Data.SqlClient.SqlDataReader sqlReader = cmd.ExecuteReader(); results.Load(sqlReader); con.Close();
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_dt_f.txt");
                return results;
            }
        }
        //////////////////////////////////////////////////////////////////////
        public static int komutcalistir_l(string sql_str)
        {
            // Same contract as komutcalistir_f, but against str_l_connection, with failures logged
            // to err_komutcalistir_l.txt.
            int results = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(str_l_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); results = cmd.ExecuteNonQuery(); con.Close();
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_l.txt");
                return results;
            }
        }
        /// <summary>
        /// Mirrors komutcalistir_int_f on str_l_connection: missing, NULL, non-integer or
        /// out-of-range scalars all give 0.
        /// </summary>
        public static int komutcalistir_int_l(string sql_str)
        {
            int results = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(str_l_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); object obj = cmd.ExecuteScalar(); con.Close();
                    if (obj == null) { results = 0; }
                    else
                    {
                        if (!int.TryParse(obj.ToString(), out results)) { results = 0; }
                    }
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_int_l.txt");
                return results;
            }
        }
        /// <summary>
        /// Mirrors komutcalistir_str_f on str_l_connection. It returns "" for no rows, NULL or an
        /// error, again without the SQL text in the log.
        /// </summary>
        public static string komutcalistir_str_l(string sql_str)
        {
            object obj;
            try
            {
                using (SqlConnection con = new SqlConnection(str_l_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); obj = cmd.ExecuteScalar(); con.Close();
                    if (obj == null) { obj = ""; }
                    return obj.ToString();
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace, "err_komutcalistir_str_l.txt");
                obj = "";
                return obj.ToString();

            }
        }
        /// <summary>
        /// Mirrors komutcalistir_dt_f on str_l_connection and likewise never returns null.
        /// </summary>
        public static System.Data.DataTable komutcalistir_dt_l(string sql_str)
        {
            System.Data.DataTable results = new System.Data.DataTable();
            try
            {
                using (SqlConnection con = new SqlConnection(str_l_connection))
                {
                    SqlCommand cmd = new SqlCommand(sql_str, con);
                    con.Open(); System.Data.SqlClient.SqlDataReader sqlReader = cmd.ExecuteReader(); results.Load(sqlReader); con.Close();
                    return results;
                }
            }
            catch (Exception ew)
            {
                txt_yaz(ew.Message + "::\n" + ew.StackTrace + "\n:::" + sql_str, "err_komutcalistir_dt_l.txt");
                return results;
            }
        }
        ///////////////////////////////////////////////////////////////////////////////////////////
        public static string Decrypt(string cipherText, string Password)
        {
            // Invalid Base64 throws FormatException here, and nothing in this method catches it,
            // so callers must handle it.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            // Encrypt(string, string) must use the same password and the same salt array;
            // otherwise the derived key and IV differ and existing ciphertext cannot be read back.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[]
            {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00

            });
            // The first 32 derived bytes become the key and the next 16 become the IV. Encrypt
            // requests them in the same order and sizes, which keeps the two sides matched.
            byte[] decryptedData = Decrypt(cipherBytes,
                pdb.GetBytes(32), pdb.GetBytes(16));
            // Text is read back as UTF-16 (Encoding.Unicode), matching the encoding Encrypt uses.
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }
        public static string Encrypt(string clearText, string Password)
        {
            // Each character becomes two UTF-16 bytes, so "abcde" gives 10 bytes of plaintext.
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[]
            {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            });
            byte[] encryptedData = Encrypt(clearBytes,
                     pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            // Rijndael.Create defaults to a 128-bit block in CBC mode with PKCS7 padding, which is
            // why the IV is 16 bytes.
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream writes the final padded block, so reading ms before this
            // would miss it. With PKCS7, 10 bytes of input become 16 bytes of output, and exactly
            // 16 bytes become 32.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }
        public static byte[] Decrypt(byte[] cipherData,
                                    byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Closing finalizes decryption and removes the padding, so a wrong key, a wrong IV or
            // truncated data usually surfaces here as a CryptographicException.
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        
    }
}
