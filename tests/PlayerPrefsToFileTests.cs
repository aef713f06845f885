/*
 * Each test points PlayerPrefsToFile at a temporary folder of its own, deleted afterwards, then
 * sets keys and reads them back or reads the file's text directly. Values go to SaveData.dat
 * unless a file name is given, as Options.dat is here.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The rules of PlayerPrefsToFile's "key| value" lines, each character shifted by 10, in a file under BasePath.
public class PlayerPrefsToFileTests : IDisposable
{
	private readonly string folder = Directory.CreateTempSubdirectory("prefs").FullName;

	public PlayerPrefsToFileTests()
	{
		// The file name is appended straight after BasePath, so the trailing slash is needed.
		PlayerPrefsToFile.BasePath = folder + "/";
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	[Fact]
	public void EachTypeIsReadBackAsItWasSet()
	{
		PlayerPrefsToFile.SetInt("lives", -3);
		PlayerPrefsToFile.SetFloat("speed", 2.5f);
		PlayerPrefsToFile.SetString("name", "Ann Lee");
		// A value written with a file name must be read back with that same name.
		PlayerPrefsToFile.SetBool("SFXOn", false, "Options.dat");
		PlayerPrefsToFile.SetBool("MusicOn", true, "Options.dat");
		PlayerPrefsToFile.SetVector2("at", new Vector2(1, -2));
		PlayerPrefsToFile.SetVector3("to", new Vector3(3, 4, 5));
		PlayerPrefsToFile.SetQuaternion("turn", new Quaternion(0.5f, 0, 0, 1));

		Assert.Equal(-3, PlayerPrefsToFile.GetInt("lives"));
		Assert.Equal(2.5f, PlayerPrefsToFile.GetFloat("speed"));
		Assert.Equal("Ann Lee", PlayerPrefsToFile.GetString("name"));
		Assert.False(PlayerPrefsToFile.GetBool("SFXOn", true, "Options.dat"));
		Assert.True(PlayerPrefsToFile.GetBool("MusicOn", false, "Options.dat"));
		Assert.Equal(new Vector2(1, -2), PlayerPrefsToFile.GetVector2("at", Vector2.zero));
		Assert.Equal(new Vector3(3, 4, 5), PlayerPrefsToFile.GetVector3("to", new Vector3()));
		Assert.Equal(new Quaternion(0.5f, 0, 0, 1), PlayerPrefsToFile.GetQuaternion("turn", new Quaternion()));
	}

	[Fact]
	public void ANewValueReplacesTheOldAndKeepsTheOtherKeys()
	{
		PlayerPrefsToFile.SetString("a", "first");
		PlayerPrefsToFile.SetInt("ab", 1);
		// Replacing "a" must leave "ab" alone even though it starts with the same letter, and the
		// decrypted file still has just two lines.
		PlayerPrefsToFile.SetString("a", "second");
		Assert.Equal("second", PlayerPrefsToFile.GetString("a"));
		Assert.Equal(1, PlayerPrefsToFile.GetInt("ab"));
		Assert.Equal(2, PlayerPrefsToFile.Decrypt(File.ReadAllText(folder + "/SaveData.dat")).Split(Environment.NewLine).Length);
	}

	[Fact]
	public void AMissingKeyOrFileGivesTheDefault()
	{
		Assert.Equal(7, PlayerPrefsToFile.GetInt("lives", 7));
		// A missing string gives "NO_VALUE", not the empty string.
		Assert.Equal("NO_VALUE", PlayerPrefsToFile.GetString("name"));
		Assert.True(PlayerPrefsToFile.GetBool("SFXOn", true, "Options.dat"));
		Assert.Equal(new Vector2(1, 1), PlayerPrefsToFile.GetVector2("at", new Vector2(1, 1)));
		Assert.False(PlayerPrefsToFile.CheckKey("lives"));

		PlayerPrefsToFile.SetInt("lives", 2);
		// Once the file exists, a key that isn't in it still gives the default.
		Assert.Equal(1.5f, PlayerPrefsToFile.GetFloat("speed", 1.5f));
		Assert.True(PlayerPrefsToFile.CheckKey("lives"));
		// CheckKey matches whole keys only: "live" is not found even though "lives" begins with
		// it.
		Assert.False(PlayerPrefsToFile.CheckKey("live"));
	}

	[Fact]
	public void DeleteRemovesAKeyWithItsPartsAndDeleteAllEmptiesTheFile()
	{
		PlayerPrefsToFile.SetQuaternion("turn", new Quaternion(1, 2, 3, 4));
		PlayerPrefsToFile.SetInt("lives", 2);
		// Deleting "turn" also removes its component keys, such as turn.w and turn.x.
		PlayerPrefsToFile.Delete("turn");
		Assert.False(PlayerPrefsToFile.CheckKey("turn.w"));
		Assert.False(PlayerPrefsToFile.CheckKey("turn.x"));
		Assert.True(PlayerPrefsToFile.CheckKey("lives"));

		PlayerPrefsToFile.DeleteAll();
		// DeleteAll leaves the file in place, but empty.
		Assert.Equal("", File.ReadAllText(folder + "/SaveData.dat"));
	}

	[Fact]
	public void TheFileIsNotPlainTextAndDecryptUndoesEncrypt()
	{
		PlayerPrefsToFile.SetString("name", "Ann");
		string file = File.ReadAllText(folder + "/SaveData.dat");
		Assert.Equal("xkwo\a*Kxx", file); // "|" wraps past 127
		// Each decrypted line is the key, then "| ", then the value.
		Assert.Equal("name| Ann", PlayerPrefsToFile.Decrypt(file));
		// Characters at the top of ASCII, the separator, letters, digits and a tab must all
		// survive the round trip, including the shift that wraps past 127.
		string all = "~ {|}az AZ 09 \t";
		Assert.Equal(all, PlayerPrefsToFile.Decrypt(PlayerPrefsToFile.Encrypt(all)));
	}
}
