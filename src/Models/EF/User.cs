/*
 * Entity for a user account. UserHandler stores password as a Base64 "salt:hash" string and sets
 * apiKey to a new GUID string when the account is created.
 */
namespace Chat360Client.Models.EF
{
    using System;
    using System.Collections.Generic;
    
    public partial class User
    {
        public User()
        {
            // The constructor starts all four navigation collections as empty HashSets, so a new
            // User never has null collections.
            this.Contacts = new HashSet<Contact>();
            this.RequestsRecieved = new HashSet<Request>();
            this.RequestsSent = new HashSet<Request>();
            this.Contacts2 = new HashSet<Contact>();
        }
    
        public int Id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        /// <summary>
        /// UserHandler.GetUserFromApiKey looks up this value to map a key back to a username.
        /// </summary>
        public string apiKey { get; set; }
        public Nullable<System.DateTime> created_at { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string aboutMe { get; set; }
        public string image { get; set; }
    
        public virtual ICollection<Contact> Contacts { get; set; }
        public virtual ICollection<Request> RequestsRecieved { get; set; }
        public virtual ICollection<Request> RequestsSent { get; set; }
        public virtual ICollection<Contact> Contacts2 { get; set; }
    }
}
