namespace BarBack.Platform
{
	public class PlatformData
	{
		public PlatformOS PlatformOS { get; set; }

		public long AppVersion { get; set; }

		public IPlatformDatabaseHelper DatabaseHelper { get; set; }

		public IPlatformDisplayHelper DisplayHelper { get; set; }

		public string CountryCode { get; set; }
    }
}
