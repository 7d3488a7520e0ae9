/*
 * One row of the hAuDbFiles table; BhAuDbFiles.Insert sets every property except ID, then reads ID
 * back after saving.
 */
namespace ElnoLix.DAL
{
    public partial class hAuDbFiles
    {
        public int ID { get; set; }
        public string FileName { get; set; }
        public string FileNote { get; set; }
        public string Location { get; set; }
        public int SchemaId { get; set; }
        public byte TypeId { get; set; }
    }
}
