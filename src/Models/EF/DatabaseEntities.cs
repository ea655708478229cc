/*
 * DbContext for the Users, Contacts and Requests tables, using the connection string named
 * DatabaseEntities from configuration.
 */
namespace Chat360Client.Models.EF
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class DatabaseEntities : DbContext
    {
        public DatabaseEntities()
            : base("name=DatabaseEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here blocks code-first model building, so the mapping must come from the
            // model named in that connection string.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<User> Users { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<Request> Requests { get; set; }
    }
}
