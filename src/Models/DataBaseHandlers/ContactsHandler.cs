/*
 * Manages contact requests and contact links between users through Entity Framework. A request is
 * stored as a Request row whose Status holds a RequestStatus value, and accepting it adds one
 * Contact row for the pair. Each public method first checks the existing rows and then returns an
 * int code from the Status constants. Contact rows are stored in one direction but always looked
 * up in both, through GetContact and GetUserContacts. All methods share one DatabaseEntities
 * context, while name lookups go through UserHandler, which has a context of its own.
 */
using System.Linq;
using Chat360Client.Models.EF;

namespace Chat360Client.Models.DataBaseHandlers
{
    public class ContactsHandler
    {
        /// <summary>
        /// One context is reused by every method, so entities loaded in one call stay tracked, and
        /// a later SaveChanges writes any pending edits made on them.
        /// </summary>
        DatabaseEntities entities = new DatabaseEntities();
        /// <summary>
        /// Used only to turn usernames into User rows; those rows come from UserHandler's own
        /// context, not from entities.
        /// </summary>
        UserHandler userHandler = new UserHandler();
        /// <summary>
        /// send request
        /// </summary>
        /// <returns></returns>
        public int SendRequest(int senderId, int recieverId)
        {
            // The order of checks decides the code: a pending request in the same direction comes
            // first, then a contact in either direction, then a pending request the other way. For
            // example, if 5 already has a pending request to 7, SendRequest(5,7) returns
            // PendingRequestAlreadyExists (2).
            if (entities.Requests.FirstOrDefault(x => x.RecieverId == recieverId && x.SenderId == senderId && x.Status == (int)RequestStatus.Pending) != null)
            {
                return RequestStatusValues.PendingRequestAlreadyExists;
            }
            if (GetContact(senderId, recieverId) != null)
            {
                return RequestStatusValues.ContactAlreadyAdded;
            }

            // If the receiver has already asked the sender, no second row is created and the
            // existing request is left as it is; the caller gets 4.
            if (entities.Requests.FirstOrDefault(x => x.SenderId == recieverId && x.RecieverId == senderId && x.Status == (int)RequestStatus.Pending) != null)
            {
                return RequestStatusValues.RequestWasAlreadySentByReciever;
            }

            var request = new Request()
            {
                SenderId = senderId,
                RecieverId = recieverId,
                Date = System.DateTime.Now,
                Status = (int)RequestStatus.Pending
            };
            // Add only stages the row, and SaveChanges writes it; any exception from saving
            // becomes RequestCouldNotBeSaved (5).
            entities.Requests.Add(request);
            try
            {
                entities.SaveChanges();
            }
            catch (System.Exception) { return RequestStatusValues.RequestCouldNotBeSaved; }
            return RequestStatusValues.RequestSentSuccessfully;
        }

        /// <summary>
        /// accept request
        /// </summary>
        /// <returns></returns>
        public int AcceptRequest(int senderId, int recieverId)
        {
            // The ids are matched as given, so only the receiver of a pending request can accept
            // it: AcceptRequest(7,5) does not accept a request that 5 sent to 7. These codes are
            // RequestResponseValues, and their numbers differ from RequestStatusValues
            // (ContactAlreadyAdded is 2 here but 3 there).
            if (entities.Requests.FirstOrDefault(x => x.RecieverId == recieverId && x.SenderId == senderId && x.Status == (int)RequestStatus.Pending) == null)
            {
                return RequestResponseValues.NoRequestWasSent;
            }
            if (GetContact(senderId, recieverId) != null)
            {
                return RequestResponseValues.ContactAlreadyAdded;
            }
            var request = entities.Requests.FirstOrDefault(x => x.SenderId == senderId && x.RecieverId == recieverId && x.Status == (int)RequestStatus.Pending);
            if (request != null)
            {
                // The status change and the new Contact are written by one SaveChanges. UserId
                // holds the sender and ContactId the receiver, giving one row per pair. Unlike in
                // SendRequest, a save exception is not caught and reaches the caller.
                request.Status = (int)RequestStatus.Accepted;
                request.Date = System.DateTime.Now;
                var contact = new Contact()
                {
                    UserId = senderId,
                    ContactId = recieverId
                };
                entities.Contacts.Add(contact);
                entities.SaveChanges();
                return RequestResponseValues.RequestAccepted;
            }
            // Reached when the second lookup finds no pending request.
            return RequestResponseValues.NoRequestWasSent;
        }

        /// <summary>
        /// reject requests
        /// </summary>
        /// <returns></returns>
        public int RejectRequest(int senderId, int recieverId)
        {
            // Uses the same guards and codes as AcceptRequest, but only marks the request Rejected
            // and adds no Contact, so a later SendRequest between the pair passes the pending
            // checks.
            if (entities.Requests.FirstOrDefault(x => x.RecieverId == recieverId && x.SenderId == senderId && x.Status == (int)RequestStatus.Pending) == null)
            {
                return RequestResponseValues.NoRequestWasSent;
            }
            if (GetContact(senderId, recieverId) != null)
            {
                return RequestResponseValues.ContactAlreadyAdded;
            }
            var request = entities.Requests.FirstOrDefault(x => x.SenderId == senderId && x.RecieverId == recieverId && x.Status == (int)RequestStatus.Pending);
            if (request != null)
            {
                request.Status = (int)RequestStatus.Rejected;
                request.Date = System.DateTime.Now;
                entities.SaveChanges();
                return RequestResponseValues.RequestRejected;
            }
            return RequestResponseValues.NoRequestWasSent;
        }          

        /// <summary>
        /// delete contact
        /// </summary>
        /// <returns></returns>
        public int DeleteContact(int userId, int contactId)
        {
            // GetContact matches either column order, so DeleteContact(5,7) and DeleteContact(7,5)
            // remove the same row. It returns 2 when the row is deleted and 1 when no contact
            // exists.
            var contact = GetContact(userId, contactId);
            if (contact != null)
            {
                entities.Contacts.Remove(contact);
                entities.SaveChanges();
                return ContactResponseValues.ContactDeletedSuccessfully;
            }
            return ContactResponseValues.NoSuchContact;
        }

        /// <summary>
        /// Returns the pending requests addressed to userId; the result is an empty list when there
        /// are none.
        /// </summary>
        public System.Collections.Generic.List<Request> RequestsRecievedFromUsers(int userId)
        {
            var requests = entities.Requests.Where(x => x.RecieverId == userId && x.Status == (int)RequestStatus.Pending).ToList();
            if (requests != null)
            {
                return requests.ToList();
            }
            return null;
        }

        /// <summary>
        /// Maps each pending outgoing request to the user it was sent to, through the Reciever
        /// navigation property.
        /// </summary>
        public System.Collections.Generic.List<User> RequestSentToUsers(int userId)
        {
            var requests = entities.Requests.Where(x => x.SenderId == userId && x.Status == (int)RequestStatus.Pending).ToList();
            var contacts = new System.Collections.Generic.List<User>();
            foreach (var r in requests)
            {
                contacts.Add(r.Reciever);
            }
            return contacts;
        }

        /// <summary>
        /// Returns null for an unknown user id, so callers can tell that apart from an empty
        /// contact list. The user's Contact rows are loaded once and then split by side. For
        /// example, rows (5→7) and (9→5) give user 5 the list [user 7, user 9].
        /// </summary>
        public System.Collections.Generic.List<User> GetUserContacts(int userId)
        {
            if (entities.Users.FirstOrDefault(x => x.Id == userId) == null)
            {
                return null;
            }
            var contacts = new System.Collections.Generic.List<User>();
            var contactslist = entities.Contacts.Where(x => x.UserId == userId || x.ContactId == userId).ToList();
            var c1 = contactslist.Where(x => x.UserId == userId);
            foreach (var cont in c1)
            {
                contacts.Add(cont.ContactUser);
            }
            var c2 = contactslist.Where(x => x.ContactId == userId);
            foreach (var cont in c2)
            {
                contacts.Add(cont.User);
            }
            return contacts;
        }

        /// <summary>
        /// Returns null for an unknown username. Otherwise the filter runs in memory with
        /// string.Contains, which is ordinal and case-sensitive.
        /// </summary>
        public System.Collections.Generic.List<User> searchContactsByName(string username, string key)
        {
            User user;
            if (userHandler.UserExists(username))
            {
                user = userHandler.GetUserByName(username);
            }
            else
            {
                return null;
            }
            var list = GetUserContacts(user.Id);
            return list.Where(x => x.username.Contains(key)).ToList();
        }

        /// <summary>
        /// Looks for a pending request in either direction, unlike the one-way checks in
        /// SendRequest.
        /// </summary>
        public bool IsRequestStatusPending(int userId, int contactId)
        {
            var req = entities.Requests.FirstOrDefault(x => ((x.SenderId == contactId && x.RecieverId == userId) || (x.RecieverId == contactId && x.SenderId == userId)) && x.Status == (int)RequestStatus.Pending);
            return (req != null);
        }

        /// <summary>
        /// The checks run in a fixed order: a missing user gives 4, an existing contact 1, a
        /// pending request 3, and anything else 2. So a pair that is already linked returns 1 even
        /// if a request between them is still pending.
        /// </summary>
        public int GetContactStatus(string username, string contactname)
        {
            var user = userHandler.GetUserByName(username);
            if (user == null)
            {
                return ContactStatusValues.UserDoesntExist;
            }
            var contact = userHandler.GetUserByName(contactname);
            if (contact == null)
            {
                return ContactStatusValues.UserDoesntExist;
            }
            if (GetContact(user.Id, contact.Id) != null)
            {
                return ContactStatusValues.ContactAlreadyAdded;
            }
            if (IsRequestStatusPending(user.Id, contact.Id))
            {
                return ContactStatusValues.RequestStatusPending;
            }
            return ContactStatusValues.ContactNotAdded;
        }

        /// <summary>
        /// Tests both column orders because a pair is stored only once. The parameters can be any
        /// two user ids, and the result is null when no row exists.
        /// </summary>
        private Contact GetContact(int senderId, int recieverId)
        {
            var result = entities.Contacts.FirstOrDefault(x => (x.UserId == senderId && x.ContactId == recieverId) || (x.UserId == recieverId && x.ContactId == senderId));
            return result;
        }

    }
}
