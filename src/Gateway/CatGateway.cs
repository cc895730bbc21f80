/*
 * Runs parameterized SQL against the Cat table through the inherited Connection, Command, Query
 * and Reader members, and every method reassigns these before use. Save, Edit and Delete return
 * the affected-row count from ExecuteNonQuery. The two readers turn each result row into a Cat
 * using the ID and CatName columns. Each call opens the connection and closes it before returning,
 * and a finally block closes it if the command throws, so calls on one instance must run one after
 * another.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Models;
using System.Data.SqlClient;

namespace MasterDetails.Gateway
{
    public class CatGateway : Gateway
    {
        /// <summary>
        /// Without a column list, the single parameter fills the table's insertable columns in
        /// their declared order. The result is the number of rows affected, which CatManager tests
        /// for greater than zero.
        /// </summary>
        public int Save(Cat cat)
        {
            Query = "INSERT INTO Cat VALUES(@catName)";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@catName", cat.CatName);
            try
            {
                Connection.Open();
                int result = Command.ExecuteNonQuery();
                Connection.Close();
                return result;
            }
            finally
            {
                // Calling Close on an already closed SqlConnection does nothing, so this has no
                // effect on the normal path and closes the connection only when ExecuteNonQuery
                // throws.
                Connection.Close();
            }
        }
        /// <summary>
        /// Rows are matched by ID, so a Cat whose ID has no row updates nothing and returns 0.
        /// </summary>
        public int Edit(Cat cat)
        {
            Query = "UPDATE Cat SET CatName=@catName WHERE ID=@iD";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@iD", cat.ID);
            Command.Parameters.AddWithValue("@catName", cat.CatName);
            try
            {
                Connection.Open();
                int result = Command.ExecuteNonQuery();
                Connection.Close();
                return result;
            }
            finally
            {
                Connection.Close();
            }
        }

        public int Delete(int iD)
        {
            // Returns 0 when no row has this ID.
            Query = "DELETE Cat WHERE ID=@iD";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@iD", iD);
            try
            {
                Connection.Open();
                int result = Command.ExecuteNonQuery();
                Connection.Close();
                return result;
            }
            finally
            {
                Connection.Close();
            }
        }

        public Cat GetCatById(int iD)
        {
            try
            {
                Query = "SELECT * FROM Cat WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@iD", iD);
                Connection.Open();
                Reader = Command.ExecuteReader();

                Cat cat = new Cat();
                // Every row overwrites the same Cat, so the last row wins. With no match, the Cat
                // keeps its defaults of ID 0 and a null CatName.
                while (Reader.Read())
                {
                    // The cast requires ID to come back as an int column. Any failure here becomes
                    // the generic exception below.
                    cat.ID = (int)Reader["ID"];
                    cat.CatName = Reader["CatName"].ToString();
                }
                Reader.Close();
                Connection.Close();
                return cat;
            }
            catch (Exception ex)
            {
                // The caught exception is replaced, so callers see only this message.
                throw new Exception("Failed To Get Cat");
            }
            finally
            {
                // Closes the connection only if an exception left it open after Open succeeded.
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
        public List<Cat> GetAllCat()
        {
            try
            {
                // Rows are sorted by CatName in SQL. An empty table gives an empty list, not null.
                Query = "SELECT * FROM Cat ORDER BY CatName";
                Command = new SqlCommand(Query, Connection);
                Connection.Open();
                Reader = Command.ExecuteReader();

                List<Cat> cats = new List<Cat>();
                while (Reader.Read())
                {
                    Cat cat = new Cat();
                    cat.ID = (int)Reader["ID"];
                    cat.CatName = Reader["CatName"].ToString();
                    cats.Add(cat);
                }
                Reader.Close();
                Connection.Close();
                return cats;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed To Get Cat List");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
    }
}
