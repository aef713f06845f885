using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;

public static class PlayerPrefsToFile
{

	//Encrypt data? (recommended)
	public static bool EncryptData = true;

	//Base path for your save data (Changing depending on the platform you making the game)
	public static string BasePath = Application.persistentDataPath + "/";

	//Name of default save file
	public const string DefaultFileName = "SaveData.dat";

	#region INT Methods
	//Creating a INT. key = name of the INT, default_value = returned value if variable is not found
	public static int GetInt(string key, int default_value = 0, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value.
		if (!File.Exists(path))
			return default_value;

		//Try to read from file
		try
		{
			//Reading from .dat file
			using (StreamReader reader = new StreamReader(path))
			{
				//Reading our file
				string fileData = reader.ReadToEnd();

				//String decryption
				fileData = Decrypt(fileData);

				//Splitting our file line by line to an array
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				//Goes through newSplit array which is each line of the file, and looks for key. If key is found, it will read that line, convert it, and return the value
				foreach (string line in lines)
				{
					if(line.CustomStringContains(key))
					{
						int key_index = line.IndexOf(key); // Getting start index of key 

						//index of "INT_VALUE| " = (starting_index_of_key) + (key_length) + 1
						int index = key_index + key.Length + 1; //This is where the value starts

						string value = line.Substring(index); // Our int value

						value.Trim(); //Trim any whitespace that may come
						int read = int.Parse(value); // Parsing "INT_VALUE" from string to int
						return read;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
		
		//The key was not found in the file, so return default value
		return default_value;
	}

	//Creating or Overriding a INT. key = name of the INT, value = value of the INT
	public static void SetInt(string key, int value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, create the file
		if (!File.Exists(path))
		{
			StreamWriter writer = File.CreateText(path);
			writer.Write(Encrypt(key + "| " + value.ToString()));
			writer.Flush();
			writer.Close();
		}
		else
		{
			//Save File exists, hooray!
			string fileData;

			//Check if key already exists
			StreamReader reader = File.OpenText(path);
			fileData = reader.ReadToEnd();

			//Decrypt file data
			fileData = Decrypt(fileData);

			reader.Close();

			//Key already in the file, REPLACE PROCESS
			if(fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Any(line => line.CustomStringContains(key)))
			{
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].CustomStringContains(key))
						lines[i] = key + "| " + value.ToString(); //Replace old line
				}
				fileData = String.Join(Environment.NewLine, lines);
			}
			else
			{
				//No other key in the file, start new line and save INT to the file
				fileData = fileData + Environment.NewLine + key + "| " + value.ToString();
			}

			//Encrypting our file data
			fileData = Encrypt(fileData);

			//Finally, writing to the file
			StreamWriter writer = new StreamWriter(path);
			writer.Write(fileData);
			writer.Flush();
			writer.Close();
		}
	}
	#endregion

	#region FLOAT Methods

	//Creating a FLOAT. key = name of the Float, default_value = returned value if variable is not found
	public static float GetFloat(string key, float default_value = 0, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value.
		if (!File.Exists(path))
			return default_value;

		//Try to read from file
		try
		{
			//Reading from .dat file
			using (StreamReader reader = new StreamReader(path))
			{
				//Reading our file
				string fileData = reader.ReadToEnd();

				//String decryption
				fileData = Decrypt(fileData);

				//Splitting our file line by line to an array
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				//Goes through newSplit array which is each line of the file, and looks for key. If key is found, it will read that line, convert it, and return the value
				foreach (string line in lines)
				{
					if(line.CustomStringContains(key))
					{
						int key_index = line.IndexOf(key); // Getting start index of key 

						//index of "FLOAT_VALUE| " = (starting_index_of_key) + (key_length) + 1
						int index = key_index + key.Length + 1; //This is where the value starts

						string value = line.Substring(index); // Our float value

						value.Trim(); //Trim any whitespace that may come
						float read = float.Parse(value); // Parsing "FLOAT_VALUE" from string to float
						return read;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
		
		//The key was not found in the file, so return default value
		return default_value;
	}

	//Creating or Overriding a FLOAT. key = name of the Float, value = value of the Float
	public static void SetFloat(string key, float value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, create the file
		if (!File.Exists(path))
		{
			StreamWriter writer = File.CreateText(path);
			writer.Write(Encrypt(key + "| " + value.ToString()));
			writer.Flush();
			writer.Close();
		}
		else
		{
			//Save File exists, hooray!
			string fileData;

			//Check if key already exists
			StreamReader reader = File.OpenText(path);
			fileData = reader.ReadToEnd();

			//Decrypt file data
			fileData = Decrypt(fileData);

			reader.Close();

			//Key already in the file, REPLACE PROCESS
			if(fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Any(line => line.CustomStringContains(key)))
			{
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].CustomStringContains(key))
						lines[i] = key + "| " + value.ToString(); //Replace old line
				}
				fileData = String.Join(Environment.NewLine, lines);
			}
			else
			{
				//No other key in the file, start new line and save FLOAT to the file
				fileData = fileData + Environment.NewLine + key + "| " + value.ToString();
			}

			//Encrypting our file data
			fileData = Encrypt(fileData);

			//Finally, writing to the file
			StreamWriter writer = new StreamWriter(path);
			writer.Write(fileData);
			writer.Flush();
			writer.Close();
		}
	}
	#endregion

	#region STRING Methods
	//Creating a STRING. key = name of the variable, default_value = returned value if variable is not found
	public static string GetString(string key, string default_value = "NO_VALUE", string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value.
		if (!File.Exists(path))
			return default_value;

		//Try to read from file
		try
		{
			//Reading from .dat file
			using (StreamReader reader = new StreamReader(path))
			{
				//Reading our file
				string fileData = reader.ReadToEnd();

				//String decryption
				fileData = Decrypt(fileData);

				//Splitting our file line by line to an array
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				//Goes through newSplit array which is each line of the file, and looks for key. If key is found, it will read that line, convert it, and return the value
				foreach (string line in lines)
				{
					if(line.CustomStringContains(key))
					{
						int key_index = line.IndexOf(key); // Getting start index of key 

						//index of "STRING_VALUE| " = (starting_index_of_key) + (key_length) + 1
						int index = key_index + key.Length + 2; //This is where the value starts

						string value = line.Substring(index, line.Length - key.Length - 2); // Our string value
						return value;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
			
		//The key was not found in the file, so return default value
		return default_value;
	}

	//Creating or Overriding a STRING. key = name of the variable, value = value of the STRING
	public static void SetString(string key, string value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, create the file
		if (!File.Exists(path))
		{
			StreamWriter writer = File.CreateText(path);
			writer.Write(Encrypt(key + "| " + value));
			writer.Flush();
			writer.Close();
		}
		else
		{
			//Save File exists, hooray!
			string fileData;

			//Check if key already exists
			StreamReader reader = File.OpenText(path);
			fileData = reader.ReadToEnd();

			//Decrypt file data
			fileData = Decrypt(fileData);

			reader.Close();

			//Key already in the file, REPLACE PROCESS
			if(fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Any(line => line.CustomStringContains(key)))
			{
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].CustomStringContains(key))
						lines[i] = key + "| " + value; //Replace old line
				}
				fileData = String.Join(Environment.NewLine, lines);
			}
			else
			{
				//No other key in the file, start new line and save to file
				fileData = fileData + Environment.NewLine + key + "| " + value;
			}

			//Encrypting our file data
			fileData = Encrypt(fileData);

			//Finally, writing to the file
			StreamWriter writer = new StreamWriter(path);
			writer.Write(fileData);
			writer.Flush();
			writer.Close();
		}
	}
	#endregion

	#region Bool Methods
	//Creating a Bool. key = name of the variable, default_value = returned value if variable is not found.
	public static bool GetBool(string key, bool default_value = false, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value
		if (!File.Exists(path))
			return default_value;

		//Try to read from file
		try
		{
			//Reading from .dat file
			using (StreamReader reader = new StreamReader(path))
			{
				//Reading our file
				string fileData = reader.ReadToEnd();

				//String decryption
				fileData = Decrypt(fileData);

				//Splitting our file line by line to an array
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				//Goes through newSplit array which is each line of the file, and looks for key. If key is found, it will read that line, convert it, and return the value
				foreach (string line in lines)
				{
					if(line.CustomStringContains(key))
					{
						int key_index = line.IndexOf(key); // Getting start index of key 

						//index of "BOOL_VALUE| " = (starting_index_of_key) + (key_length) + 1
						int index = key_index + key.Length + 1; //This is where the value starts

						string value = line.Substring(index); // Our Key value

						value.Trim(); //Trim any whitespace that may come
						if (value.Contains("True")) // True
						{
							return true;
						}
						return false; // False
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
		
		//The key was not found in the file, so return default value
		return default_value;
	}

	//Creating or Overriding a Bool. key = name of the variable, value = value of the Bool
	public static void SetBool(string key, bool value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, create the file
		if (!File.Exists(path))
		{
			StreamWriter writer = File.CreateText(path);
			writer.Write(Encrypt(key + "| " + value.ToString()));
			writer.Flush();
			writer.Close();
		}
		else
		{
			//Save File exists, hooray!
			string fileData;

			//Check if key already exists
			StreamReader reader = File.OpenText(path);
			fileData = reader.ReadToEnd();

			//Decrypt file data
			fileData = Decrypt(fileData);

			reader.Close();

			//Key already in the file, REPLACE PROCESS
			if(fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Any(line => line.CustomStringContains(key)))
			{
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].CustomStringContains(key))
						lines[i] = key + "| " + value.ToString(); //Replace old line
				}
				fileData = String.Join(Environment.NewLine, lines);
			}
			else
			{
				//No other key in the file, start new line and save Bool to the file
				fileData = fileData + Environment.NewLine + key + "| " + value.ToString();
			}

			//Encrypting our file data
			fileData = Encrypt(fileData);

			//Finally, writing to the file
			StreamWriter writer = new StreamWriter(path);
			writer.Write(fileData);
			writer.Flush();
			writer.Close();
		}
	}
	#endregion

	#region Vector2 Methods
	
	//Creating a Vector2. key = variable name, default_value = returned value if the save file is not found
	public static Vector2 GetVector2(string key, Vector2 default_value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value
		if (!File.Exists(path))
			return default_value;

		//Adding extensions to creat new values
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";

		//Creating Vector2 value
		Vector2 vector2_value = new Vector2
		{
			x = GetFloat(new_key_x, 0, FileName),
			y = GetFloat(new_key_y, 0, FileName),
		};
		//Returning Vector2 value
		return vector2_value;
	}

	//Saving/Rewriting a Vector2. key = name of the Vector2, value = Vector2 value
	public static void SetVector2(string key, Vector2 value, string FileName = DefaultFileName)
	{
		//Adding extensions to save to files
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";

		//Saving the Vector2 values to files
		SetFloat(new_key_x, value.x, FileName);
		SetFloat(new_key_y, value.y, FileName);
	}

	#endregion

	#region Vector3 Methods
	
	//Creating a Vector3. key = variable name, default_value = returned value if the save file is not found
	public static Vector3 GetVector3(string key, Vector3 default_value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value
		if (!File.Exists(path))
			return default_value;

		//Adding extensions to creat new values
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";
		string new_key_z = key + ".z";

		//Creating Vector3 value
		Vector3 vector3_value = new Vector3
		{
			x = GetFloat(new_key_x, 0, FileName),
			y = GetFloat(new_key_y, 0, FileName),
			z = GetFloat(new_key_z, 0, FileName),
		};
		//Returning Vector3 value
		return vector3_value;
	}

	//Saving/Rewriting a Vector3. key = name of the Vector3, value = Vector3 value
	public static void SetVector3(string key, Vector3 value)
	{
		//Adding extensions to save to files
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";
		string new_key_z = key + ".z";

		//Saving the Vector3 values to files
		SetFloat(new_key_x, value.x, DefaultFileName);
		SetFloat(new_key_y, value.y, DefaultFileName);
		SetFloat(new_key_z, value.z, DefaultFileName);
	}

	#endregion

	#region Quaternion Methods

	//Creating a Quaternion. key = variable name, default_value = returned value if the save file is not found
	public static Quaternion GetQuaternion(string key, Quaternion default_value, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return default value
		if (!File.Exists(path))
			return default_value;

		//Adding extensions to creat new values
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";
		string new_key_z = key + ".z";
		string new_key_w = key + ".w";

		//Creating Quaternion value
		Quaternion quaternion_value = new Quaternion
		(
			GetFloat(new_key_x, 0, FileName),
			GetFloat(new_key_y, 0, FileName),
			GetFloat(new_key_z, 0, FileName),
			GetFloat(new_key_w, 0, FileName)
		);
		//Returning Quaternion value
		return quaternion_value;
	}

	//Saving/Rewriting a Quaternion. key = name of the Quaternion, value = Quaternion value
	public static void SetQuaternion(string key, Quaternion value, string FileName = DefaultFileName)
	{
		//Adding extensions to save to files
		string new_key_x = key + ".x";
		string new_key_y = key + ".y";
		string new_key_z = key + ".z";
		string new_key_w = key + ".w";

		//Saving the Quaternion values to files
		SetFloat(new_key_x, value.x, FileName);
		SetFloat(new_key_y, value.y, FileName);
		SetFloat(new_key_z, value.z, FileName);
		SetFloat(new_key_w, value.w, FileName);
	}

	#endregion

	//Delete All Data. Use this method if there is a problem reading file
	public static void DeleteAll(string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return
		if (!File.Exists(path))
			return;

		//Try to write to file. Shows warning if there is a problem writing and breaks out of function
		try
		{
			//Writing to the file
			using (StreamWriter writer = new StreamWriter(path))
			{
				string fileData = string.Empty;
				writer.Write(fileData);
				writer.Flush();
				writer.Close();
			}
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex);
			return;
		}
	}

	//Delete. Like CheckKey, but deletes data if found
	public static void Delete(string key, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, return.
		if (!File.Exists(path))
			return;

		string fileData;

		//Reading our file
		StreamReader reader = File.OpenText(path);
		fileData = reader.ReadToEnd();

		//Decrypting File data
		fileData = Decrypt(fileData);

		reader.Close();

		string new_key_x = key + ".x";
		string new_key_y = key + ".y";
		string new_key_z = key + ".z";
		string new_key_w = key + ".w";

		//Splitting file data by newline, to search for the key line later on.
		string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
		List<string> noValueLines = new List<string>();
		for (int i = 0; i < lines.Length; i++)
		{
			if(!lines[i].CustomStringContains(key) && !lines[i].CustomStringContains(new_key_x) && !lines[i].CustomStringContains(new_key_y) && !lines[i].CustomStringContains(new_key_z) && !lines[i].CustomStringContains(new_key_w))
				noValueLines.Add(lines[i]);
		}

		string[] noValueLinesArray = noValueLines.ToArray();
		fileData = string.Join(Environment.NewLine, noValueLinesArray);
		fileData = Encrypt(fileData);

		//Write to file
		StreamWriter writer = new StreamWriter(path);
		writer.Write(fileData);
		writer.Flush();
		writer.Close();
	}

	//Check if key exist. Returns a bool
	public static bool CheckKey(string key, string FileName = DefaultFileName)
	{
		//Complete path of the file
		string path = BasePath + FileName;

		//If Save File does not exist, the key does not exist either
		if (!File.Exists(path))
			return false;

		//Try to read from file
		try
		{
			//Reading from .dat file
			using (StreamReader reader = new StreamReader(path))
			{
				//Reading our file
				string fileData = reader.ReadToEnd();

				//String decryption
				fileData = Decrypt(fileData);

				//Splitting our file line by line to an array
				string[] lines = fileData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				//Goes through newSplit array which is each line of the file, and looks for key
				foreach (string line in lines)
				{
					if(line.CustomStringContains(key))
					{
						//Returns true if key is found
						return true;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
		
		//The key was not found in the file, return false
		return false;
	}
		
	//Encrypting our string
	public static string Encrypt(string _string)
	{
		//Declined encryption
		if(!EncryptData)
			return _string;

		byte[] asciiBytes = Encoding.ASCII.GetBytes(_string);

		for (int i = 0; i < asciiBytes.Length; i++)
		{
			int value = Convert.ToInt32(asciiBytes[i]);

			//Overflow issue
			if (value + 10 > 127)
				value = 10 - (127 - value);
			else
				//Increase by 10
				value += 10;

			//Changing current character
			asciiBytes[i] = Convert.ToByte(value);
		}

		//Converting encrypted ASCII bytes to string
		return Encoding.UTF8.GetString(asciiBytes);
	}


	//Decrypting our string
	public static string Decrypt(string _string)
	{
		//Declined encryption
		if(!EncryptData)
			return _string;

		byte[] asciiBytes = Encoding.ASCII.GetBytes(_string);

		for (int i = 0; i < asciiBytes.Length; i++)
		{
			int value = Convert.ToInt32(asciiBytes[i]);

			//Overflow issue
			if (value - 10 < 0)
				value = 127 - (10 - value);
			else
				//Decrease by 10
				value -= 10;

			//Changing current character
			asciiBytes[i] = Convert.ToByte(value);
		}

		//Converting decrypted ASCII bytes to string
		return Encoding.UTF8.GetString(asciiBytes);
	}

	//Checking if the key part of line x equals testString
	public static bool CustomStringContains(this string x, String testString)
	{
		string[] lineSplit = x.Split(new string[] { "|" }, StringSplitOptions.None);
		if(lineSplit.Length == 0)
			return false;
		else
			return (lineSplit[0] == testString);
	}
}
