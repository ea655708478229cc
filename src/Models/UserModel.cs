/*
 * Binding model for user data. username, password, firstName and lastName are Required, so model
 * validation fails if any of them is missing.
 */
using System.ComponentModel.DataAnnotations;

namespace Chat360Client.Models
{
    /// <summary>
    /// User class to be used when binding model
    /// </summary>
    public class UserModel
    {
        public int id { get; set; }
        [Required]
        public string username { get; set; }
        [Required]
        public string password { get; set; }
        public string apikey { get; set; }
        public string imageUrl { get; set; }
        /// <summary>
        /// status is a bool here, while the other models use int status codes.
        /// </summary>
        public bool status { get; set; }
        [Required]
        public string firstName { get; set; }
        [Required]
        public string lastName { get; set; }
        public string aboutme { get; set; }
    }
}
