/*
 * Entity for a request from SenderId to RecieverId. Status holds a RequestStatus value (1 pending,
 * 2 accepted, 3 rejected) as a nullable int, and Date is reset when the request is accepted or
 * rejected.
 */
namespace Chat360Client.Models.EF
{
    using System;
    
    public partial class Request
    {
        public int Id { get; set; }
        public int SenderId { get; set; }
        public int RecieverId { get; set; }
        public Nullable<int> Status { get; set; }
        public System.DateTime Date { get; set; }
    
        public virtual User Reciever { get; set; }
        public virtual User Sender { get; set; }
    }
}
