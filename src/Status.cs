/// <summary>
/// Return values of operations
/// </summary>
namespace Chat360Client
{
    /// <summary>
    /// indicates status of a request
    /// </summary>
    public enum RequestStatus
    {
        /// <summary>
        /// Persisted as int in Request.Status. Renumbering would change the meaning of existing
        /// rows.
        /// </summary>
        Pending = 1,
        Accepted = 2,
        Rejected = 3
    }

    /// <summary>
    /// indicates return status of a CRUD operation
    /// </summary>
    public enum DatabaseOperationStatus
    {
        OperationSuccessful = 1,
        RecordAlreadyExists = 2,
        UnknownError = 3
    }

    /// <summary>
    /// Values returned when sending a request
    /// </summary>
    public static class RequestStatusValues
    {
        /// <summary>
        /// The first two codes borrow DatabaseOperationStatus values 1 and 2, so the following ones
        /// continue at 3.
        /// </summary>
        public const int RequestSentSuccessfully = (int)DatabaseOperationStatus.OperationSuccessful;
        public const int PendingRequestAlreadyExists = (int)DatabaseOperationStatus.RecordAlreadyExists;
        /// <summary>
        /// Each class numbers its codes independently. For example, 2 means
        /// PendingRequestAlreadyExists here but ContactAlreadyAdded in RequestResponseValues.
        /// </summary>
        public const int ContactAlreadyAdded = 3;
        public const int RequestWasAlreadySentByReciever = 4;
        public const int RequestCouldNotBeSaved = 5;
    }

    /// <summary>
    /// Values returned when accepting/rejecting a request
    /// </summary>
    public static class RequestResponseValues
    {
        /// <summary>
        /// Shared by AcceptRequest and RejectRequest, so both can return any of these codes.
        /// </summary>
        public const int RequestAccepted = 1;
        public const int ContactAlreadyAdded = 2;
        public const int NoRequestWasSent = 3;
        public const int RequestRejected = 4;
    }

    /// <summary>
    /// values returned while deleting a contact
    /// </summary>
    public static class ContactResponseValues
    {
        /// <summary>
        /// Returned by DeleteContact; 1 is failure here, unlike most other classes.
        /// </summary>
        public const int NoSuchContact = 1;
        public const int ContactDeletedSuccessfully = 2;
    }
    
    /// <summary>
    /// indicates status of the users contact with another user
    /// </summary>
    public static class ContactStatusValues
    {
        /// <summary>
        /// Returned by GetContactStatus, checked in the order UserDoesntExist, ContactAlreadyAdded,
        /// RequestStatusPending.
        /// </summary>
        public const int ContactAlreadyAdded = 1;
        public const int ContactNotAdded = 2;
        public const int RequestStatusPending = 3;
        public const int UserDoesntExist = 4;
    }
}
