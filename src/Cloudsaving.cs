/*
 * Stores the sound volumes and display settings in a DES-encrypted XML file under the user's local
 * application data folder, and reads them back. Save copies the current values from SoundManager
 * and AudioVideoOptionsScreen into a SaveGameData and writes it through EncryptAndSerialize. Load
 * reads it through DecryptAndDeserialize, which writes a fresh save and reloads when the folder or
 * file is missing or the file won't decrypt. Both directions share the static folder, file name
 * and key fields at the bottom.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
	public class Cloudsaving
	{
		public static void Save()
		{
			SaveGameData data = new SaveGameData();
			data.MasterVolume = SoundManager.MasterVolume;
			data.SoundVolume = SoundManager.SoundVolume;
			data.MusicVolume = SoundManager.MusicVolume;
			data.currentFullscreen = AudioVideoOptionsScreen.currentFullscreen;
			data.currentResolution = AudioVideoOptionsScreen.currentResolution;

			// Uses the same static file name that Load reads, so the next Load finds this file.
			EncryptAndSerialize(filename, data);
		}

		public static SaveGameData Load()
		{
			return DecryptAndDeserialize(filename, encryptionKey);
		}

		public static void EncryptAndSerialize<T>(string filename, T obj)
		{

			string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + fileLocation + filename;

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			// The first argument is the DES key and the second the IV; DecryptAndDeserialize must
			// build its decryptor from the same two byte arrays, or reading throws the
			// CryptographicException it handles by overwriting the file.
			ICryptoTransform desencrypt = des.CreateEncryptor(Encoding.ASCII.GetBytes("8BYTEKEY"), Encoding.ASCII.GetBytes(encryptionKey));

			using (FileStream fstream = File.Open(data, FileMode.Create))
			{
				// The CryptoStream is disposed before the FileStream, which writes the final
				// padded block while the file is still open.
				using (CryptoStream cstream = new CryptoStream(fstream, desencrypt, CryptoStreamMode.Write))
				{
					XmlSerializer xmlser = new XmlSerializer(typeof(T));
					xmlser.Serialize(cstream, obj);
				}
			}
		}

		public static SaveGameData DecryptAndDeserialize(string filename, string encryptionKey)
		{
			string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + fileLocation + filename;

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			ICryptoTransform desdecrypt = des.CreateDecryptor(Encoding.ASCII.GetBytes("8BYTEKEY"),
				Encoding.ASCII.GetBytes(encryptionKey));
			try
			{
				using (FileStream fstream = File.Open(filePath, FileMode.Open))
				{
					using (CryptoStream cstream = new CryptoStream(fstream, desdecrypt, CryptoStreamMode.Read))
					{
						XmlSerializer xmlser = new XmlSerializer(typeof(SaveGameData));
						return (SaveGameData)xmlser.Deserialize(cstream);
					}
				}
			}
			// If a save doesn't exist try making a new folder, then making a save file
			catch (DirectoryNotFoundException e)
			{
				Console.WriteLine(e);
				Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + fileLocation);
				Save();
				return Load();
			}
			catch (FileNotFoundException e)
			{
				Console.WriteLine(e);
				Save();
				return Load();
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e);
				Save();
				return Load();
			}
			// Catch other errors and return default settings
			catch (Exception e)
			{
                Console.WriteLine(e);
                SaveGameData temp = new SaveGameData();
                temp.MasterVolume = 10;
                temp.MusicVolume = 7;
                temp.SoundVolume = 10;
                temp.currentFullscreen = 0;
                temp.currentResolution = 0;
                return temp;
			}
		}

		static string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
		static string fileLocation = "\\Zalnoro Games\\Grand Class Melee 2\\";
		static string filename = "savegame.sav";
	}
}
