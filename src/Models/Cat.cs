/*
 * Pairs an integer ID with a category name and has no behavior of its own.
 */
namespace MasterDetails.Models
{
    public class Cat
    {
        public int ID { get; set; }
        public string CatName { get; set; }
    }
}
