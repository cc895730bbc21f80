/*
 * Pairs an item with its category, held as a plain string, under an integer ID.
 */
namespace MasterDetails.Models
{
    public class CatItem
    {
        public int ID { get; set; }
        public string Cat { get; set; }
        public string Item { get; set; }
    }
}
