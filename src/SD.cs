/*
 * Holds shared constants: a process name, and SQL text with its parameter names for writing,
 * reading back and deleting the segments of a stored file in dbo.hAuDbFileSegments.
 */
namespace ElnoLix
{
    public static class SD
    {
        public const string PROCESS_NAME_TINYREADERSERVICE = "TinyReaderService";

        #region Database
        /// <summary>
        /// The insert command below is assembled from these three names, so a parameter renamed
        /// here changes the SQL text and the parameter key together.
        /// </summary>
        public const string DB_BALAD_PARAM_PARTINDEX = "@FilePartIndex";
        public const string DB_BALAD_PARAM_SEGMENTINDEX = "@FileSegmentIndex";
        public const string DB_BALAD_PARAM_DATA = "@FileData";

        // Appended to the DECLARE batch of MainForm.InjectFileIntoDb: hands back the part and the
        // segment that the batch worked out.
        public const string SP_FILE_INFO = @"
SELECT @FilePart AS FilePartIndex, @FileSegment AS FileSegmentIndex";

        /// <summary>
        /// Removes every segment row of one file at once.
        /// </summary>
        public const string DB_BALAD_DELETE_DATA_FILE = "DELETE FROM dbo.hAuDbFileSegments WHERE FileId = @FileIndexId";

        public const string DB_BALAD_INSERT_INTO_DATA_FILE = "INSERT INTO dbo.hAuDbFileSegments (FileId, FilePartIndex, FileSegmentIndex, FileData) VALUES (@FileIndexId, "
            + DB_BALAD_PARAM_PARTINDEX + ", " + DB_BALAD_PARAM_SEGMENTINDEX + ", " + DB_BALAD_PARAM_DATA + ")";
        #endregion
    }
}
