using System;
using System.Text;

/// <summary>
/// Reversible encoding of saved keys and values: the same text always gives the same code, so
/// keys can be looked up by their encoded form.
/// </summary>
public static class Encrypt
{
	private static readonly byte[] key = Encoding.UTF8.GetBytes ("BounceIsland");

	public static string Encode(string text)
	{
		return Convert.ToBase64String (Mix (Encoding.UTF8.GetBytes (text)));
	}

	public static string Decode(string code)
	{
		return Encoding.UTF8.GetString (Mix (Convert.FromBase64String (code)));
	}

	private static byte[] Mix(byte[] data)
	{
		for (int i = 0; i < data.Length; i++) {
			data [i] ^= key [i % key.Length];
		}
		return data;
	}
}
