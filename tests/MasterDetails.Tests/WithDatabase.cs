using System;
using MasterDetails.Classes;
using SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MasterDetails.Tests
{
    // Each test gets its own SQL Server stand-in, with the schema and the sample data, on a free port.
    public abstract class WithDatabase : IDisposable
    {
        readonly TdsServer server = new TdsServer(0);

        protected WithDatabase()
        {
            DbSetting.ConnectionString = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=HR;User ID=hr;Password=hr;";
        }

        public virtual void Dispose()
        {
            server.Dispose();
        }
    }
}
