/*
 * A row naming one file by ID; the caller supplies the key, because the database generates none.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElnoLix.DAL
{
    public partial class hAuDbFiles_CurrentVersion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Fileid { get; set; }
    }
}
