/*
 * Holds the login and account fields of a user: a password, its confirmation and an old password,
 * alongside the user's name, type and email.
 */
namespace MasterDetails.Models
{
   public class LogInUser
    {
        public int UserId { get; set; }
        public string LogInId { get; set; }
        public string LogInPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string Email { get; set; }
        public string OldPassword { get; set; }
    }
}
