/*
 * Hashing and symmetric encryption helpers. A value is turned into bytes (byte arrays as they are,
 * strings as UTF-16, other objects through BinaryFormatter). It is then hashed with MD5,
 * HMAC-SHA256, HMAC-SHA1 or any HashAlgorithm with a parameterless constructor, optionally as a
 * hex string from ByteUtility. Encrypt and Decrypt run Rijndael with an explicit key and IV, or
 * derive both from a password and a fixed salt.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

namespace Privivan.Security
{
	public static class EncryptionUtility
	{
		/// <summary>
		/// The salt is shared by every password derivation, so a given password always yields the
		/// same key and IV.
		/// </summary>
		private static readonly byte[] ENCRYPTION_SALT = 
			Encoding.UTF8.GetBytes("ENCRYPTION_SALT_PLACEHOLDER");

		public static string ComputeMd5HashString(object objValue)
		{
			return ComputeHashString<MD5CryptoServiceProvider>(objValue);
		}

		public static byte[] ComputeMd5Hash(object objValue)
		{
			return ComputeHash<MD5CryptoServiceProvider>(objValue);
		}

		public static byte[] ComputeHmacSha256Hash(object objValue, byte[] arrKey)
		{
			using (HMACSHA256 objCrypto = new HMACSHA256(arrKey))
			{
				return ComputeHash(objCrypto, objValue);
			}
		}

		public static string ComputeHmacSha256HashString(object objValue, byte[] arrKey)
		{
			using (HMACSHA256 objCrypto = new HMACSHA256(arrKey))
			{
				return ComputeHashString(objCrypto, objValue);
			}
		}

		public static byte[] ComputeHmacSha1Hash(object objValue, byte[] arrKey)
		{
			using (HMACSHA1 objCrypto = new HMACSHA1(arrKey))
			{
				return ComputeHash(objCrypto, objValue);
			}
		}

		public static string ComputeHmacSha1HashString(object objValue, byte[] arrKey)
		{
			using (HMACSHA1 objCrypto = new HMACSHA1(arrKey))
			{
				return ComputeHashString(objCrypto, objValue);
			}
		}

		public static byte[] ComputeHash<T>(object objValue)
			where T : HashAlgorithm, new()
		{
			T objCrypto = new T();

			try
			{
				return ComputeHash(objCrypto, objValue);
			}
			finally
			{
				if (objCrypto != null)
				{
					objCrypto.Dispose();
				}
			}
		}

		public static byte[] ComputeHash(HashAlgorithm objCrypto, object objValue)
		{
			// Null input gives null rather than the hash of empty data; an empty string or empty
			// byte array still hashes.
			if (objValue != null)
			{
				byte[] arrValue = null;

				if (objValue is byte[])
				{
					arrValue = (byte[])objValue;
				}
				else
				{
					string strValue = objValue as string;

					if (strValue != null)
					{
						// Encoding.Unicode is UTF-16 little-endian, so "ab" hashes the four bytes
						// 61 00 62 00, not the two UTF-8 bytes.
						arrValue = Encoding.Unicode.GetBytes(strValue);
					}
					else
					{
						using (MemoryStream objStream = new MemoryStream())
						{
							BinaryFormatter objFormatter = new BinaryFormatter();
							// Other objects must be serializable, and their hash depends on the
							// serialized form, which includes type and assembly names.
							objFormatter.Serialize(objStream, objValue);

							arrValue = objStream.ToArray();
						}
					}
				}

				arrValue = objCrypto.ComputeHash(arrValue);

				return arrValue;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The generic overloads create and dispose their own algorithm; the overloads that take a
		/// HashAlgorithm leave disposal to the caller, as the HMAC helpers do with using.
		/// </summary>
		public static string ComputeHashString<T>(object objValue)
			where T : HashAlgorithm, new()
		{
			T objCrypto = new T();

			try
			{
				return ComputeHashString(objCrypto, objValue);
			}
			finally
			{
				if (objCrypto != null)
				{
					objCrypto.Dispose();
				}
			}
		}

		public static string ComputeHashString(HashAlgorithm objCrypto, object objValue)
		{
			if (objValue != null)
			{
				byte[] arrValue = ComputeHash(objCrypto, objValue);

				if (arrValue != null)
				{
					return ByteUtility.ToHexString(arrValue);
				}
			}

			return null;
		}

		public static byte[] Encrypt(byte[] arrData, byte[] arrKey, byte[] arrIV)
		{
			using (MemoryStream objMemory = new MemoryStream())
			{
				using (Rijndael objRijndael = Rijndael.Create())
				{
					objRijndael.Key = arrKey;
					objRijndael.IV = arrIV;
					
					using (ICryptoTransform objTransform = objRijndael.CreateEncryptor())
					{
						using (CryptoStream objCrypto = new CryptoStream(
							objMemory, objTransform, CryptoStreamMode.Write))
						{
							objCrypto.Write(arrData, 0, arrData.Length);
							// FlushFinalBlock writes the padded last block before the memory
							// stream is read. The key must be 16, 24 or 32 bytes, and the IV 16
							// bytes for Rijndael's default block size.
							objCrypto.FlushFinalBlock();

							return objMemory.ToArray();
						}
					}
				}
			}
		}

		public static byte[] Encrypt(byte[] arrData, string strPassword)
		{
			PasswordDeriveBytes objPassword = CreatePassword(strPassword);

			// Key and IV come from one derivation stream, 32 bytes and then 16; Decrypt reads them
			// in the same order, so the same password gives the same pair.
			return Encrypt(arrData, objPassword.GetBytes(32), objPassword.GetBytes(16));
		}

		public static PasswordDeriveBytes CreatePassword(string strPassword)
		{
			return new PasswordDeriveBytes(strPassword, ENCRYPTION_SALT);
		}

		public static byte[] Decrypt(byte[] arrEncryptedData, byte[] arrKey, byte[] arrIV)
		{
			using (MemoryStream objMemory = new MemoryStream())
			{
				using (Rijndael objRijndael = Rijndael.Create())
				{
					objRijndael.Key = arrKey;
					objRijndael.IV = arrIV;

					using (ICryptoTransform objTransform = objRijndael.CreateDecryptor())
					{
						using (CryptoStream objCrypto = new CryptoStream(
							objMemory, objTransform, CryptoStreamMode.Write))
						{
							objCrypto.Write(arrEncryptedData, 0, arrEncryptedData.Length);
							// A wrong key or damaged data can make FlushFinalBlock throw
							// CryptographicException when removing the padding.
							objCrypto.FlushFinalBlock();

							return objMemory.ToArray();
						}
					}
				}
			}
		}

		public static byte[] Decrypt(byte[] arrEncryptedData, string strPassword)
		{
			PasswordDeriveBytes objPassword = CreatePassword(strPassword);

			return Decrypt(arrEncryptedData, objPassword.GetBytes(32), objPassword.GetBytes(16));
		}
	}
}
