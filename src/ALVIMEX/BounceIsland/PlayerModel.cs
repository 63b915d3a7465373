namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// The run's points; the record and the stars are kept through SecurePrefs.
	/// </summary>
	public class PlayerModel
	{
		public int Points;

		public int Record
		{
			get { return SecurePrefs.GetInt ("Record"); }
			set { SecurePrefs.SetInt ("Record", value); }
		}

		public int Stars
		{
			get { return SecurePrefs.GetInt ("Stars"); }
			set { SecurePrefs.SetInt ("Stars", value); }
		}
	}
}
