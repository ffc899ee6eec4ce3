/*
 * Checks the OralHealth entity against MySQL directly: one case drops the oralhealth table and
 * expects a forced initialize to bring it back, the other saves, finds, updates and deletes one
 * row, each step in a scope of its own.
 */
using System;
using System.Linq;
using MySqlConnector;
using Xunit;

namespace FormPlugin_OralHealth.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Runs one statement on a raw connection built from the context's connection string;
        /// returns the first column of the first row, or null when there are no rows.
        /// </summary>
        static object Scalar(string sql)
        {
            using (var context = new fpOralHealthDbContext())
            using (var connection = new MySqlConnection(context.Database.Connection.ConnectionString))
            {
                connection.Open();
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void FirstUseCreatesTheMissingTable()
        {
            Scalar("DROP TABLE IF EXISTS oralhealth");
            using (var scope = new UnitOfWorkScope())
            {
                // Passing true runs the initializer even if this context was already initialized
                // in the process.
                scope.DbContext.Database.Initialize(true);
                Assert.Empty(scope.DbContext.OralHealths.Where(o => o.DocumentID == -1).ToList());
            }
            Assert.Equal("oralhealth", Scalar("SHOW TABLES LIKE 'oralhealth'"));
        }

        [Fact]
        public void FormIsSavedFoundUpdatedAndRemoved()
        {
            var documentID = new Random().Next(1000000, int.MaxValue);
            var strings = typeof(OralHealth).GetProperties().Where(p => p.PropertyType == typeof(string)).ToList();
            var saved = new OralHealth { DocumentID = documentID };
            // Each string property gets its own name plus the ID, e.g. Smoker becomes "Smoker
            // 1234567", so a value stored in the wrong column fails the comparison.
            foreach (var p in strings) p.SetValue(saved, p.Name + " " + documentID);
            // Left null, so the comparison loop below also requires a null to read back as null.
            saved.MedHistNone = null;
            using (var scope = new UnitOfWorkScope())
            {
                scope.DbContext.Add(saved);
                scope.SaveChanges();
            }
            Assert.True(saved.OralHealthID > 0);

            using (var scope = new UnitOfWorkScope())
            {
                var read = scope.DbContext.OralHealths.Where(r => r.DocumentID == documentID).SingleOrDefault();
                Assert.Equal(saved.OralHealthID, read.OralHealthID);
                foreach (var p in strings) Assert.Equal(p.GetValue(saved), p.GetValue(read));
                var byPost = scope.DbContext.OralHealths.Where(x => x.PostID == saved.PostID).FirstOrDefault();
                Assert.Equal(saved.OralHealthID, byPost.OralHealthID);
                read.Occupation = "Farmer";
                scope.SaveChanges();
            }

            using (var scope = new UnitOfWorkScope())
            {
                // ToList loads every row and filters in memory, a different path from the filtered
                // queries above.
                var read = scope.DbContext.OralHealths.ToList().Where(o => o.DocumentID == documentID).FirstOrDefault();
                Assert.Equal("Farmer", read.Occupation);
                Assert.Equal("Smoker " + documentID, read.Smoker);
                scope.DbContext.Remove(read);
                scope.SaveChanges();
            }

            using (var scope = new UnitOfWorkScope())
            {
                Assert.Null(scope.DbContext.OralHealths.Where(r => r.DocumentID == documentID).SingleOrDefault());
            }
        }
    }
}
