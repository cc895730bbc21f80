/*
 * Wraps a SqlConnection that is created, still closed, from DbSetting.ConnectionString when the
 * gateway is constructed, beside settable query, command and reader properties; the open and close
 * methods pass straight through, and ReaderClose needs Reader set.
 */
using System.Data.SqlClient;
using MasterDetails.Classes;

namespace MasterDetails.Gateway
{
    public class Gateway
    {
        public string Query { get; set; }
        public SqlCommand Command { get; set; }
        public SqlConnection Connection { get; set; }
        public SqlDataReader Reader { get; set; }

        public Gateway()
        {
            Connection = new SqlConnection(DbSetting.ConnectionString);
        }

        public void ConnectionOpen()
        {
            Connection.Open();
        }

        public void ConnectionClose()
        {
            Connection.Close();
        }

        public void ReaderClose()
        {
            Reader.Close();
        }
    }
}
