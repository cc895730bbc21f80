namespace MasterDetails.Classes
{
    public static class DbSetting
    {
        // The HR database on SQL Server; the default is this machine, port 1433.
        public static string ConnectionString { get; set; } =
            "Data Source=127.0.0.1,1433;Initial Catalog=HR;User ID=hr;Password=hr;";
    }
}
