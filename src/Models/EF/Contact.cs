/*
 * Entity for a link between two users, given by their ids, with User navigating from UserId and
 * ContactUser from ContactId.
 */
namespace Chat360Client.Models.EF
{
    public partial class Contact
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int ContactId { get; set; }
    
        public virtual User User { get; set; }
        public virtual User ContactUser { get; set; }
    }
}
