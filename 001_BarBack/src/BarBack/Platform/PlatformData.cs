/*
 * Bundles settable per-platform settings for the app: OS, numeric app version, country code, and
 * database, display and image helpers.
 */
using BarBack.Laboratory.Image;

namespace BarBack.Platform
{
	public class PlatformData
	{
		public PlatformOS PlatformOS { get; set; }

		public long AppVersion { get; set; }

		public IPlatformDatabaseHelper DatabaseHelper { get; set; }

		public IPlatformDisplayHelper DisplayHelper { get; set; }

		public IPlatformImageHelper ImageHelper { get; set; }

		public string CountryCode { get; set; }
    }
}
