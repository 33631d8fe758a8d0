/*
 * One SQL update script tagged with its source and target version; the manager runs the scripts
 * above the stored version, up to the asset's version.
 */
using BarBack.Infrastructure.Enum;

namespace BarBack.Infrastructure.Update
{
	// =================================================================================
	public class DatabaseUpdateScript
	{
		public DatabaseSource Source { get; set; }
		public int Version { get; set; }
		public string Script { get; set; }

		// -------------------------------------------------------
		public DatabaseUpdateScript(DatabaseSource s, int v)
		{
			Source = s;
			Version = v;
		}
	}
}
