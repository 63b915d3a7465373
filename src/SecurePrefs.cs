/*
 * Stores ints and strings in PlayerPrefs with both key and value passed through Encrypt.Encode,
 * and reads them back through Decode. Ints are saved as their decimal text, so both kinds share
 * PlayerPrefs string storage.
 */
using System.Text;
using UnityEngine;

public class SecurePrefs
{
    public SecurePrefs()
    {
    }

    public static void SetInt(string key, int value)
    {
        string encodedKey = Encrypt.Encode(key);
        string encodedValue = Encrypt.Encode(value.ToString());
        PlayerPrefs.SetString(encodedKey, encodedValue);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string encodedKey = Encrypt.Encode(key);

        if (!PlayerPrefs.HasKey(encodedKey))
        {
            return defaultValue;
        }

        string encodedValue = PlayerPrefs.GetString(encodedKey);
        string decodedValue = Encrypt.Decode(encodedValue);
        // Throws FormatException if the decoded text is not an int, for example when SetString
        // last wrote this key.
        return int.Parse(decodedValue);
    }

    public static void SetString(string key, string value)
    {
        string encodedKey = Encrypt.Encode(key);
        // A null value throws here before anything is written.
        string encodedValue = Encrypt.Encode(value.ToString());
        PlayerPrefs.SetString(encodedKey, encodedValue);
    }

    public static string GetString(string key, string defaultValue)
    {
        string encodedKey = Encrypt.Encode(key);

        if (!PlayerPrefs.HasKey(encodedKey))
        {
            return defaultValue;
        }

        string encodedValue = PlayerPrefs.GetString(encodedKey);
        string decodedValue = Encrypt.Decode(encodedValue);
        return decodedValue;
    }
}
