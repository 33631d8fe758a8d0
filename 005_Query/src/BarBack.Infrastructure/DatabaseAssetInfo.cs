/*
 * Immutable description of one database file: the source it belongs to, how updates are applied to
 * it, its file name without extension, and its version. Every asset shares the single static "db"
 * extension.
 */
using BarBack.Infrastructure.Enum;

namespace BarBack.Infrastructure
{
    public class DatabaseAssetInfo
    {
        public static string EXTENSION = "db";

        public string Name { get; }
        public int Version { get; }
        public DatabaseSource Source { get; }
        public DatabaseUpdateType UpdateType { get; }

        public DatabaseAssetInfo(DatabaseSource t, DatabaseUpdateType u, string n, int v)
        {
            Source = t;
            UpdateType = u;
            Name = n;
            Version = v;
        }
    }
}
