/*
 * Gives callers Alert results for saving, editing and deleting Cat rows through one CatGateway,
 * and returns Cat objects for reads. A row count above zero becomes success, zero becomes warning,
 * and a thrown exception becomes danger.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;

namespace MasterDetails.Manager
{
    public class CatManager
    {
        /// <summary>
        /// Created once per manager and shared by all of its calls.
        /// </summary>
        CatGateway catGateway;
        public CatManager()
        {
            catGateway = new CatGateway();
        }

        public Alert Save(Cat cat)
        {
            try
            {
                int result = catGateway.Save(cat);
                if (result > 0)
                {
                    return new Alert("success", "Saved");
                }
                return new Alert("warning", "Not Saved");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Save Failed");
            }
        }
        public Alert Edit(Cat cat)
        {
            try
            {
                int result = catGateway.Edit(cat);
                if (result > 0)
                {
                    return new Alert("success", "Updated");
                }
                return new Alert("warning", "Not Updated");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Update Failed");
            }
        }

        public Alert Delete(int iD)
        {
            try
            {
                // Deleting an ID with no row returns 0, which yields the warning Alert.
                int result = catGateway.Delete(iD);
                if (result > 0)
                {
                    return new Alert("success", "Deleted");
                }
                return new Alert("warning", "Not Deleted");
            }
            catch (Exception ex)
            {
                return new Alert("danger", "Delete Failed");
            }
        }

        public List<Cat> GetAllCat()
        {
            // Reads are not wrapped, so a gateway failure propagates as an exception rather than
            // an Alert.
            return catGateway.GetAllCat();
        }

        public Cat GetCatById(int iD)
        {
            // When no row matches, the returned Cat has ID 0 rather than being null.
            return catGateway.GetCatById(iD);
        }
    }
}
