/*
 * A result row carrying two nullable indexes: file part and segment.
 */
namespace ElnoLix.DAL
{
    public partial class hAuDbPrc_FileSegments_Info_Result
    {
        public int? FilePartIndex { get; set; }
        public int? FileSegmentIndex { get; set; }
    }
}
