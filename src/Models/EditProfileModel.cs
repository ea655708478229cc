/*
 * Form model for editing a profile. Both names are required and must be at least 3 characters, and
 * UserHandler.UpdateProfile copies firstName, lastName, aboutMe and imageUrl (into image) onto the
 * stored User.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Chat360Client.Models
{
    public class EditProfileModel
    {
        public int id { get; set; }
        [Required(ErrorMessage="First Name is required")]
        [MinLength(3, ErrorMessage="First Name should be atleast 3 characters long")]
        public string firstName { get; set; }
        [MinLength(3, ErrorMessage="Last Name should be atleast 3 characters long")]
        [Required(ErrorMessage="Last Name is required")]
        public string lastName { get; set; }

        public string username { get; set; }
        public string aboutMe { get; set; }
        public string imageUrl { get; set; }
        public int status { get; set; }
    }
}
