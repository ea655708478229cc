/*
 * Holds the change-password form; missing password fields fail validation with the given messages,
 * while imageUrl and status carry no validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Chat360Client.Models
{
    public class ChangePasswordModel
    {
        [Required(ErrorMessage="Old Password is required")]
        public string oldPassword { get; set; }
        [Required(ErrorMessage="New Password is required")]
        public string newPassword { get; set; }
        [Required(ErrorMessage="Confirm Password is required")]
        public string confirmPassword { get; set; }

        public string imageUrl { get; set; }
        public int status { get; set; }
    }
}
