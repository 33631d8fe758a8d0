namespace BarBack.Storage.Database
{
    /// <summary>
    /// The method by which we update a resource database.
    /// </summary>
    public enum DatabaseUpdateType
    {
        /// <summary>
        /// Validate that a new db is present, back up the current db, 
        /// remove the current db, and replace it with the new.
        /// </summary>
        Replace,

        /// <summary>
        /// Apply changes to the database bit by bit through SQL scripts.
        /// </summary>
        Script,

        /// <summary>
        /// A Replace is done before the connection to the database is opened.
        /// </summary>
        PreConnection = Replace
    }
}
