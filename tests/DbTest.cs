using System;
using System.IO;
using apiCore.DB.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace apiCore.Tests
{
    /// <summary>
    /// Gives each test a fresh database file.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        protected DbTest()
        {
            DataAccess.DbPath = Path.Combine(Path.GetTempPath(), "apiCore-" + Guid.NewGuid().ToString("N") + ".db");
        }

        public void Dispose()
        {
            File.Delete(DataAccess.DbPath);
        }
    }
}
