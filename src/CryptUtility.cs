/*
 * Encrypts and decrypts strings with Rijndael using a 256-bit key, a 256-bit block, CBC mode and
 * zero padding, exchanging ciphertext as Base64. The instance overloads take the key and IV as
 * strings whose UTF-8 bytes are used directly. The static overloads use the two constants below.
 * All four build the cipher the same way, so text encrypted by one decrypts with the matching key
 * and IV in another.
 */
using UnityEngine;
using System.Security.Cryptography; //Rijindael-256で暗号化するため使用
using System.IO; //メモリストリームのため使用
using System.Text;

public class CryptUtility
{
	/// <summary>
	/// Each must stay 32 bytes once UTF-8 encoded, because the key size and block size are both 256
	/// bits.
	/// </summary>
	const string SKey= "KEY_PLACEHOLDER_32_BYTES_XXXXXXX";	//32バイト
	const string SIV = "IV_PLACEHOLDER_32_BYTES_XXXXXXXX";	//32バイト

    public CryptUtility()
	{
	}

    public string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
	{
		string sEncrypted = prm_text_to_encrypt;
		
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		// Zero padding fills the last block with zero bytes. For example, 40 bytes of input become
		// 64 bytes of ciphertext, which is 88 Base64 characters.
		RijndaelCipher.Padding = PaddingMode.Zeros;
		RijndaelCipher.Mode = CipherMode.CBC;
		RijndaelCipher.KeySize = 256; //強制256bit
		RijndaelCipher.BlockSize = 256;	//強制256bit
		
		byte[] keyBytes=new byte[0]; //キー格納用
		byte[] ivBytes=new byte[0]; //iv格納用
		
		// The raw UTF-8 bytes become the key and IV, so each string must encode to exactly 32
		// bytes.
		keyBytes = Encoding.UTF8.GetBytes(prm_key); //キー設定
		ivBytes = Encoding.UTF8.GetBytes(prm_iv);	//iv設定

		//暗号化オブジェクト生成
		ICryptoTransform encryptor = RijndaelCipher.CreateEncryptor(keyBytes, ivBytes);

		MemoryStream msEncrypt = new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write); //暗号化済みデータ書き込み用のオブジェクト
		
		byte[] binFile; //暗号元データ格納用
		byte[] binCrypted; //暗号化済みデータ格納用
		
		binFile = Encoding.UTF8.GetBytes(sEncrypted); //暗号元データ設定
		
		csEncrypt.Write(binFile, 0, binFile.Length); //暗号化実行
		csEncrypt.FlushFinalBlock();
		
		binCrypted = msEncrypt.ToArray(); //暗号化済みデータ格納
		
		return System.Convert.ToBase64String(binCrypted); //BASE64エンコードして返す
	}

    /// <summary>
    /// Same as the instance overload, but with the class constants as key and IV.
    /// </summary>
    public static string EncryptRJ256(string prm_text_to_encrypt)
	{
		string sEncrypted = prm_text_to_encrypt;
		
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		RijndaelCipher.Padding = PaddingMode.Zeros;
		RijndaelCipher.Mode = CipherMode.CBC;
		RijndaelCipher.KeySize = 256; //強制256bit
		RijndaelCipher.BlockSize = 256;	//強制256bit
		
		byte[] keyBytes=new byte[0]; //キー格納用
		byte[] ivBytes=new byte[0]; //iv格納用
		
		keyBytes = Encoding.UTF8.GetBytes(SKey); //キー設定
		ivBytes = Encoding.UTF8.GetBytes(SIV);	//iv設定

		//暗号化オブジェクト生成
		ICryptoTransform encryptor = RijndaelCipher.CreateEncryptor(keyBytes, ivBytes);

		MemoryStream msEncrypt = new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write); //暗号化済みデータ書き込み用のオブジェクト
		
		byte[] binFile; //暗号元データ格納用
		byte[] binCrypted; //暗号化済みデータ格納用
		
		binFile = Encoding.UTF8.GetBytes(sEncrypted); //暗号元データ設定
		
		csEncrypt.Write(binFile, 0, binFile.Length); //暗号化実行
		csEncrypt.FlushFinalBlock();
		
		binCrypted = msEncrypt.ToArray(); //暗号化済みデータ格納
		
		return System.Convert.ToBase64String(binCrypted); //BASE64エンコードして返す
	}

    public string DecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt)
	{
		string sEncrypted = prm_text_to_decrypt;
			
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		RijndaelCipher.Padding = PaddingMode.Zeros;
		RijndaelCipher.Mode = CipherMode.CBC;
		RijndaelCipher.KeySize = 256; //強制256bit
		RijndaelCipher.BlockSize = 256;	//強制256bit
		
		byte[] keyBytes=new byte[0]; //キー格納用
		byte[] ivBytes=new byte[0]; //iv格納用
		
		keyBytes = Encoding.UTF8.GetBytes(prm_key); //キー設定
		ivBytes = Encoding.UTF8.GetBytes(prm_iv);	//iv設定

		//暗号化オブジェクト生成
		ICryptoTransform decryptor = RijndaelCipher.CreateDecryptor(keyBytes, ivBytes);

		// Malformed Base64 throws a FormatException before any decryption happens.
		byte[] binCrypt = System.Convert.FromBase64String(sEncrypted);//暗号化済みデータ(BASE64デコード済み)格納用
		byte[] binDecrypted = new byte[binCrypt.Length];//暗号解除済みデータ格納用
		
		MemoryStream msDecrypt = new MemoryStream(binCrypt); //暗号化済みデータ読み込み用オブジェクト
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
		
		// A single Read fills a buffer the size of the ciphertext, so the zero bytes from padding
		// stay in it and come back as trailing NUL characters in the returned string.
		csDecrypt.Read(binDecrypted, 0, binDecrypted.Length); //暗号解除実行

		return Encoding.UTF8.GetString(binDecrypted); //暗号解除済み文字列返す
	}
	
    /// <summary>
    /// Static counterpart of the decryptor, using the class constants, so it reverses the static
    /// EncryptRJ256.
    /// </summary>
    public static string DecryptRJ256(string prm_text_to_decrypt)
	{
		string sEncrypted = prm_text_to_decrypt;
			
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		RijndaelCipher.Padding = PaddingMode.Zeros;
		RijndaelCipher.Mode = CipherMode.CBC;
		RijndaelCipher.KeySize = 256; //強制256bit
		RijndaelCipher.BlockSize = 256;	//強制256bit
		
		byte[] keyBytes=new byte[0]; //キー格納用
		byte[] ivBytes=new byte[0]; //iv格納用
		
		keyBytes = Encoding.UTF8.GetBytes(SKey); //キー設定
		ivBytes = Encoding.UTF8.GetBytes(SIV);	//iv設定

		//暗号化オブジェクト生成
		ICryptoTransform decryptor = RijndaelCipher.CreateDecryptor(keyBytes, ivBytes);

		byte[] binCrypt = System.Convert.FromBase64String(sEncrypted);//暗号化済みデータ(BASE64デコード済み)格納用
		byte[] binDecrypted = new byte[binCrypt.Length];//暗号解除済みデータ格納用
		
		MemoryStream msDecrypt = new MemoryStream(binCrypt); //暗号化済みデータ読み込み用オブジェクト
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
		
		csDecrypt.Read(binDecrypted, 0, binDecrypted.Length); //暗号解除実行

		return Encoding.UTF8.GetString(binDecrypted); //暗号解除済み文字列返す
	}
}
