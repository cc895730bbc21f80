/*
 * Holds one logged-in user's details in static properties, so every part of the process reads and
 * writes the same values.
 */
namespace MasterDetails.Models
{
   public static class UserLogged
    {
        public static int UserId { get; set; }
        public static string LogInId { get; set; }
        public static string UserName { get; set; }
        public static string UserType { get; set; }
        public static string Email { get; set; }
        public static string LoggedYN { get; set; }
    }
}
