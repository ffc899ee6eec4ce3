using System.Data.Entity;
using System.IO;

namespace FormPlugin_OralHealth
{
    /// <summary>
    /// Creates the oralhealth table from the schema shipped in this assembly when it is missing.
    /// </summary>
    public class OralHealthDbInitializer : IDatabaseInitializer<fpOralHealthDbContext>
    {
        public void InitializeDatabase(fpOralHealthDbContext context)
        {
            using (var schema = typeof(OralHealthDbInitializer).Assembly.GetManifestResourceStream("FormPlugin_OralHealth.Schema.oralhealth.sql"))
            using (var reader = new StreamReader(schema))
            {
                context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, reader.ReadToEnd());
            }
        }
    }
}
