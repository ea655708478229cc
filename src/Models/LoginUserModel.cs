/*
 * Form model for login and sign-up. The username must be 3 to 20 characters and a password is
 * required, and AddUser hashes the password before it is stored.
 */
using System.ComponentModel.DataAnnotations;

namespace Chat360Client.Models
{
    public class LoginUserModel
    {
        [StringLength(20, MinimumLength = 3, ErrorMessage = "Invalid length of Username")]
        [Required(ErrorMessage = "Username is required")]
        public string username { get; set; }

        [Required(ErrorMessage = "Password is required")]
        public string password { get; set; }
        public string signIn { get; set; }
    }
}
