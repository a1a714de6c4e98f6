/*
 * Wraps PlayerPrefs so that keys and values are both stored as Base64 Rijndael ciphertext. Every
 * accessor encrypts the plain key first. Because the key and IV are fixed, the same text always
 * gives the same ciphertext, which is what lets a later lookup find the stored entry. Getters
 * decrypt the stored value, the int getters parse it with int.Parse, and the overloads that take a
 * default check HasKey first.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;

class Crypt : MonoBehaviour {
	/// <summary>
	/// Both strings are UTF-8 encoded and passed straight to CreateEncryptor and CreateDecryptor,
	/// so each must encode to exactly 32 bytes to match the 256-bit key and block sizes set below.
	/// </summary>
	private static string sKy = "KEY_PLACEHOLDER_0123456789ABCDEF";
	private static string sIV = "IV__PLACEHOLDER_0123456789ABCDEF";
	
	public static string GetString(string key, string def) {
		string cryptkey = Encrypt(key);
		if (PlayerPrefs.HasKey(cryptkey)) {
			return Decrypt(PlayerPrefs.GetString(cryptkey));
		} else {
			return def;	
		}
	}

	/// <summary>
	/// Unlike the overload with a default, this one has no HasKey check, so it relies on the entry
	/// already existing.
	/// </summary>
	public static string GetString(string key) {
		string cryptkey = Encrypt(key);
		return Decrypt(PlayerPrefs.GetString(cryptkey));
	}

	public static int GetInt(string key) {
		string cryptkey = Encrypt(key);
		// int.Parse throws FormatException if the decrypted text is not a decimal integer.
		return int.Parse(Decrypt(PlayerPrefs.GetString(cryptkey)));
	}

	public static int GetInt(string key, int def) {
		string cryptkey = Encrypt(key);
		if (PlayerPrefs.HasKey(cryptkey)) {
			return int.Parse(Decrypt(PlayerPrefs.GetString(cryptkey)));
		} else {
			return def;	
		}
	}

	/// <summary>
	/// Returns the stored ciphertext without decrypting it, or an empty string when no entry
	/// exists.
	/// </summary>
	public static string GetRaw(string key) {
		string cryptkey = Encrypt(key);
		if (PlayerPrefs.HasKey(cryptkey)) {
			return PlayerPrefs.GetString(cryptkey);
		} else {
			return string.Empty;	
		}
	}

	public static void SetString(string key, string val) {
		string cryptkey = Encrypt(key);
		PlayerPrefs.SetString(cryptkey, Encrypt(val));
	}
	
	public static void SetInt(string key, int val) {
		string cryptkey = Encrypt(key);
		// Ints are stored as encrypted decimal text, so they must be read back with GetInt and not
		// with PlayerPrefs.GetInt.
		PlayerPrefs.SetString(cryptkey, Encrypt(val.ToString()));
	}

	public static bool HasKey(string key) {
		string cryptkey = Encrypt(key);
		return PlayerPrefs.HasKey(cryptkey);
	}

	/// <summary>
	/// 暗号化
	/// </summary>
	/// <param name="prm_text_to_encrypt">暗号化する文字列</param>
	public static string Encrypt(string prm_text_to_encrypt)
	{
		string sEncrypted = prm_text_to_encrypt;
		
		//RijndaelManagedオブジェクトを作成
		RijndaelManaged rijndael = new RijndaelManaged();
		
		//パディングモードを指定
		rijndael.Padding = PaddingMode.PKCS7;
		//暗号化モードを指定
		rijndael.Mode = CipherMode.CBC;
		//暗号化アルゴリズムのキーのサイズをビット単位で取得または設定
		rijndael.KeySize = 256;
		//暗号化アルゴリズムのブロックのサイズをビット単位で取得または設定
		rijndael.BlockSize = 256;	
		
		//文字列をバイト型配列に変換する
		byte[] strBytes = new byte[0];
		byte[] encrypted;
		
		byte[] keyBytes = new byte[0];
		byte[] ivBytes = new byte[0];
		keyBytes = System.Text.Encoding.UTF8.GetBytes(sKy);
		ivBytes = System.Text.Encoding.UTF8.GetBytes(sIV);
		
		//対称暗号化オブジェクトの作成
		ICryptoTransform encryptor = rijndael.CreateEncryptor(keyBytes, ivBytes);
		
		//暗号化したデータの書き出し先となるメモリストリーム
		MemoryStream encryptStream = new MemoryStream();
		//encryptStreamに書き出すためのCryptStream。書き出すときに暗号化する設定
		CryptoStream encryptCrypt = new CryptoStream(encryptStream, encryptor, CryptoStreamMode.Write);
		
		//encryptStreamに対して暗号化された暗号文を書き出す
		strBytes = System.Text.Encoding.UTF8.GetBytes(sEncrypted);
		encryptCrypt.Write(strBytes, 0, strBytes.Length);
		// FlushFinalBlock writes the PKCS7-padded last block. With a 256-bit block, the output is
		// always a multiple of 32 bytes: 8 input bytes become 32 bytes, or 44 Base64 characters,
		// and 32 input bytes become 64 bytes.
		encryptCrypt.FlushFinalBlock();
		
		encrypted = encryptStream.ToArray();
		
		//Base64の文字列に変換して返す
		return Convert.ToBase64String(encrypted);
	}
	
	/// <summary>
	/// 復号化
	/// </summary>
	/// <param name="prm_text_to_decrypt">復号化する暗号文</param>
	public static string Decrypt(string prm_text_to_decrypt)
	{
		string sDecrypted = prm_text_to_decrypt;
		
		//RijndaelManagedオブジェクトを作成
		RijndaelManaged rijndael = new RijndaelManaged();
		
		//パディングモードを指定
		rijndael.Padding = PaddingMode.PKCS7;
		//暗号化モードを指定
		rijndael.Mode = CipherMode.CBC;
		//暗号化アルゴリズムのキーのサイズをビット単位で取得または設定
		rijndael.KeySize = 256;
		//暗号化アルゴリズムのブロックのサイズをビット単位で取得または設定
		rijndael.BlockSize = 256;
		
		//共有鍵と初期化ベクタ
		byte[] keyBytes = new byte[0];
		byte[] ivBytes = new byte[0];
		
		keyBytes = System.Text.Encoding.UTF8.GetBytes(sKy);
		ivBytes = System.Text.Encoding.UTF8.GetBytes(sIV);
		
		//Decryptor オブジェクトの作成
		ICryptoTransform decryptor = rijndael.CreateDecryptor(keyBytes, ivBytes);
		
		//Base64文字列を byte 型配列に変換
		byte[] encryptStr = Convert.FromBase64String(sDecrypted);
		
		// The buffer is sized to the ciphertext length. That is always longer than the plaintext,
		// because PKCS7 adds 1 to 32 bytes of padding, so the unused tail stays zero.
		byte[] decryptBytes = new byte[encryptStr.Length];
		//暗号化された暗号文が書き出されたメモリーストリーム
		
		MemoryStream encryptStream = new MemoryStream(encryptStr);
		
		//暗号化ストリームから読み取りながらDecryption
		CryptoStream decryptCryptStream = new CryptoStream(encryptStream, decryptor, CryptoStreamMode.Read);
		
		decryptCryptStream.Read(decryptBytes, 0, decryptBytes.Length);
		
		//復元した文字列
		string result;
		// TrimEnd removes that zero tail. For example, a 32-byte ciphertext holding an 8-byte
		// value leaves 24 zero bytes to strip. Any trailing '\0' that belonged to the value itself
		// is stripped too.
		result = System.Text.Encoding.UTF8.GetString(decryptBytes).TrimEnd('\0');
		return result;
	}
}
