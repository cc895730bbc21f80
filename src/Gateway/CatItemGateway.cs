/*
 * Runs parameterized SQL against the CatItem table, whose rows carry an ID plus Cat and Item text
 * columns, using the inherited Connection, Command, Query and Reader members. Save, Edit and
 * Delete return the affected-row count from ExecuteNonQuery. The three readers map rows to CatItem
 * objects and wrap any failure in a new Exception with a fixed message. Every method opens the
 * connection itself and closes it on both the normal and the failing path. The connection must be
 * closed when a call starts, because opening an open SqlConnection throws.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Models;
using System.Data.SqlClient;

namespace MasterDetails.Gateway
{
    public class CatItemGateway:Gateway
    {
        public int Save(CatItem catItem)
        {
            // Values go in the declared column order, Cat before Item, with no column list naming
            // them.
            Query = "INSERT INTO CatItem VALUES(@cat,@item)";
            Command = new SqlCommand(Query, Connection);
            // Cat is stored as the CatItem's Cat text, which is the same value GetAllCatItemByCat
            // later filters on.
            Command.Parameters.AddWithValue("@cat", catItem.Cat);
            Command.Parameters.AddWithValue("@item", catItem.Item);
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
        public int Edit(CatItem catItem)
        {
            // Both Cat and Item are overwritten. A CatItem whose ID matches no row returns 0.
            Query = "UPDATE CatItem SET Cat=@cat, Item=@item WHERE ID=@iD";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@iD", catItem.ID);
            Command.Parameters.AddWithValue("@cat", catItem.Cat);
            Command.Parameters.AddWithValue("@item", catItem.Item);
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
            Query = "DELETE CatItem WHERE ID=@iD";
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
                // Also runs when ExecuteNonQuery throws. Closing twice on the normal path has no
                // effect.
                Connection.Close();
            }
        }

        public List<CatItem> GetAllCatItem()
        {
            try
            {
                // Rows are ordered by Cat, then by Item within each Cat.
                Query = "SELECT * FROM CatItem ORDER BY Cat,Item";
                Command = new SqlCommand(Query, Connection);
                Connection.Open();
                Reader = Command.ExecuteReader();

                List<CatItem> catItems = new List<CatItem>();
                while (Reader.Read())
                {
                    CatItem catItem = new CatItem();
                    catItem.ID = (int)Reader["ID"];
                    // ToString turns a DBNull column into an empty string rather than null. The
                    // same holds for Item.
                    catItem.Cat = Reader["Cat"].ToString();
                    catItem.Item = Reader["Item"].ToString();
                    catItems.Add(catItem);
                }
                Reader.Close();
                Connection.Close();
                return catItems;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed To Get CatItem List");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
        public List<CatItem> GetAllCatItemByCat(string cat)
        {
            try
            {
                // Exact match on Cat with no ORDER BY, so row order is whatever the server
                // returns. No match gives an empty list.
                Query = "SELECT * FROM CatItem WHERE Cat=@cat";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@cat", cat);
                Connection.Open();
                Reader = Command.ExecuteReader();

                List<CatItem> catItems = new List<CatItem>();
                while (Reader.Read())
                {
                    CatItem catItem = new CatItem();
                    catItem.ID = (int)Reader["ID"];
                    catItem.Cat = Reader["Cat"].ToString();
                    catItem.Item = Reader["Item"].ToString();
                    catItems.Add(catItem);
                }
                Reader.Close();
                Connection.Close();
                return catItems;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed To Get CatItem List");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }

        public CatItem GetCatItemById(int iD)
        {
            try
            {
                Query = "SELECT * FROM CatItem WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@iD", iD);
                Connection.Open();
                Reader = Command.ExecuteReader();

                CatItem catItem = new CatItem();
                // If several rows share the ID, the last one read wins. With none, the result is
                // an empty CatItem with ID 0 and null Cat and Item.
                while (Reader.Read())
                {
                    catItem.ID = (int)Reader["ID"];
                    catItem.Cat = Reader["Cat"].ToString();
                    catItem.Item = Reader["Item"].ToString();
                }
                Reader.Close();
                Connection.Close();
                return catItem;
            }
            catch (Exception ex)
            {
                // Replaces the caught exception, so its details do not reach the caller.
                throw new Exception("Failed To Get CatItem");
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
    }
}
