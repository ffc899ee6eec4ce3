using System;

namespace FormPlugin_OralHealth
{
    /// <summary>
    /// One unit of work on the plug-in's database: a context that lives as long as the scope, whose
    /// changes are written by SaveChanges.
    /// </summary>
    public class UnitOfWorkScope : IDisposable
    {
        public UnitOfWorkScope()
        {
            DbContext = new fpOralHealthDbContext();
        }

        public fpOralHealthDbContext DbContext { get; private set; }

        public void SaveChanges()
        {
            DbContext.SaveChanges();
        }

        public void Dispose()
        {
            DbContext.Dispose();
        }
    }
}
