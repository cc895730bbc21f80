/*
 * Wraps CatItemGateway so that writes come back as Alert objects instead of counts or exceptions,
 * while reads pass the gateway result straight through. A write turns a positive row count into a
 * success Alert, zero into a warning, and any exception into a danger Alert.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;

namespace MasterDetails.Manager
{
    public class CatItemManager
    {
        /// <summary>
        /// One gateway per manager, created in the constructor and used by every call.
        /// </summary>
        CatItemGateway catItemGateway;
        public CatItemManager()
        {
            catItemGateway = new CatItemGateway();
        }

        public Alert Save(CatItem catItem)
        {
            try
            {
                int result = catItemGateway.Save(catItem);
                // Only a positive row count means success. A count of 0 means the insert changed
                // nothing.
                if (result > 0)
                {
                    return new Alert("success", "Saved");
                }
                return new Alert("warning", "Not Saved");

            }
            catch (Exception ex)
            {
                // Every exception from the gateway ends here, so callers of the write methods
                // never see it.
                return new Alert("danger", "Save Failed");
            }
        }
        public Alert Edit(CatItem catItem)
        {
            try
            {
                int result = catItemGateway.Edit(catItem);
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
                int result = catItemGateway.Delete(iD);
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

        public List<CatItem> GetAllCatItem()
        {
            // No try block here, so the gateway's Failed To Get exception reaches the caller. The
            // same holds for the other two reads.
            return catItemGateway.GetAllCatItem();
        }

        public CatItem GetCatItemById(int iD)
        {
            return catItemGateway.GetCatItemById(iD);
        }
        public List<CatItem> GetAllCatItemByCat(string cat)
        {
            return catItemGateway.GetAllCatItemByCat(cat);
        }
    }
}
