using System.Data.Entity;

namespace FormPlugin_OralHealth
{
    /// <summary>
    /// The plug-in's EF6 context over the oralhealth table, reached by the connection string of
    /// the same name.
    /// </summary>
    public class fpOralHealthDbContext : DbContext
    {
        public fpOralHealthDbContext()
            : base("name=fpOralHealthDbContext")
        {
        }

        public DbSet<OralHealth> OralHealths { get; set; }

        public T Create<T>() where T : class
        {
            return Set<T>().Create();
        }

        public T Add<T>(T entity) where T : class
        {
            return Set<T>().Add(entity);
        }

        public T Remove<T>(T entity) where T : class
        {
            return Set<T>().Remove(entity);
        }
    }
}
