/*
 * View model that pairs a user's contacts with their requests.
 */
using System.Collections.Generic;

namespace Chat360Client.Models
{
    public class ManageContactModel 
    {
        public List<UserModel> Contacts { get; set; }
        public List<RequestModel> Requests { get; set; }
    }
}
