using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace ElnoLix.DAL
{
    /// <summary>
    /// The database of Database/Schema.sql, on the "Entities" connection string.
    /// </summary>
    public partial class Entities : DbContext
    {
        static Entities()
        {
            // The schema is made by Database/Schema.sql, not by Entity Framework.
            Database.SetInitializer<Entities>(null);
        }

        public Entities()
            : base("name=Entities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }

        public virtual DbSet<hAuDbFiles> hAuDbFiles { get; set; }
        public virtual DbSet<hAuDbFiles_CurrentVersion> hAuDbFiles_CurrentVersion { get; set; }
    }
}
