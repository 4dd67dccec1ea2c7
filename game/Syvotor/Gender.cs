namespace Syvotor
{
	/// <summary>
	/// The user's gender sent with ad requests; Unknown leaves it out of the URL.
	/// </summary>
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
