/*
 * Exercises contacts between two or more signed-in users over HTTP: searching users, sending,
 * accepting and rejecting requests, deleting contacts and listing who is online. Each user is a
 * separate SiteClient, so its session cookie keeps it signed in as that user. Results are read
 * from the numeric status field of JSON answers and compared against shared status constants, or
 * from JavaScript call fragments in the ManageContacts page.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Chat360Client.Tests
{
    public class ContactTests
    {
        /// <summary>
        /// Reads the first "status": number in the body; int.Parse throws FormatException when the
        /// body has no such field.
        /// </summary>
        static int Status(HttpResponseMessage response)
        {
            return int.Parse(Regex.Match(SiteClient.Text(response), "\"status\":(\\d+)").Groups[1].Value);
        }

        static SiteClient SignedIn(out string username)
        {
            var site = new SiteClient();
            username = site.SignUpAndSignIn();
            return site;
        }

        static string ManageContacts(SiteClient site)
        {
            return SiteClient.Text(site.Get("User/ManageContacts"));
        }

        [Fact]
        public void SearchListsOtherUsersWithTheirContactStatusAndSendsARequest()
        {
            string a, b;
            var alice = SignedIn(out a);
            SignedIn(out b);
            // Searching your own name returns an empty JSON array, so the searcher is left out of
            // results.
            Assert.Equal("[]", SiteClient.Text(alice.Post("User/SearchUsers", "key", a)));
            var found = alice.Post("User/SearchUsers", "key", b);
            Assert.Contains("\"username\":\"" + b + "\"", SiteClient.Text(found));
            // Search results expose no API key for the users found.
            Assert.Contains("\"apikey\":null", SiteClient.Text(found));
            Assert.Equal(ContactStatusValues.ContactNotAdded, Status(found));

            Assert.Equal(RequestStatusValues.RequestSentSuccessfully, Status(alice.Post("User/AddContact", "username", b)));
            Assert.Equal(ContactStatusValues.RequestStatusPending, Status(alice.Post("User/SearchUsers", "key", b)));
        }

        [Fact]
        public void ASecondRequestEitherWayIsRefused()
        {
            string a, b;
            var alice = SignedIn(out a);
            var bob = SignedIn(out b);
            alice.Post("User/AddContact", "username", b);
            Assert.Equal(RequestStatusValues.PendingRequestAlreadyExists, Status(alice.Post("User/AddContact", "username", b)));
            // A request in the reverse direction is refused with its own code, not treated as a
            // new request.
            Assert.Equal(RequestStatusValues.RequestWasAlreadySentByReciever, Status(bob.Post("User/AddContact", "username", a)));
        }

        [Fact]
        public void AcceptedRequestMakesBothUsersContacts()
        {
            string a, b;
            var alice = SignedIn(out a);
            var bob = SignedIn(out b);
            alice.Post("User/AddContact", "username", b);
            // The recipient's page offers an AcceptRequest call naming the sender.
            Assert.Contains("'/User/AcceptRequest', '" + a + "'", ManageContacts(bob));

            // The username travels in the query string; the post body is an empty form.
            Assert.Equal(RequestResponseValues.RequestAccepted, Status(bob.Post("User/AcceptRequest?username=" + a)));
            var page = ManageContacts(bob);
            Assert.Contains("'/User/DeleteContact', '" + a + "'", page);
            Assert.DoesNotContain("'/User/AcceptRequest'", page);
            Assert.Contains("'/User/DeleteContact', '" + b + "'", ManageContacts(alice));
            // Once accepted, a new request from either side reports the contact as already added.
            Assert.Equal(RequestStatusValues.ContactAlreadyAdded, Status(alice.Post("User/AddContact", "username", b)));
        }

        [Fact]
        public void RejectedRequestLeavesNothingToAccept()
        {
            string a, b;
            var alice = SignedIn(out a);
            var bob = SignedIn(out b);
            alice.Post("User/AddContact", "username", b);

            Assert.Equal(RequestResponseValues.RequestRejected, Status(bob.Post("User/RejectRequest?username=" + a)));
            Assert.DoesNotContain(a, ManageContacts(bob));
            Assert.Equal(ContactStatusValues.ContactNotAdded, Status(alice.Post("User/SearchUsers", "key", b)));
            // After a rejection no request remains, so accepting it reports that none was sent.
            Assert.Equal(RequestResponseValues.NoRequestWasSent, Status(bob.Post("User/AcceptRequest?username=" + a)));
        }

        /// <summary>
        /// Signs up a new user on site, sends a request to a, and has alice accept it; alice must
        /// already be signed in as a. The new username is not returned.
        /// </summary>
        static SiteClient ContactOf(SiteClient alice, string a, SiteClient site)
        {
            var username = site.SignUpAndSignIn();
            site.Post("User/AddContact", "username", a);
            alice.Post("User/AcceptRequest?username=" + username);
            return site;
        }

        [Fact]
        public void DeletedContactIsGoneForBoth()
        {
            string a;
            var alice = SignedIn(out a);
            var bob = ContactOf(alice, a, new SiteClient());
            // The contact's name is recovered from alice's page; \w+ fits because NewUsername
            // yields only letters and digits.
            var b = Regex.Match(ManageContacts(alice), "'/User/DeleteContact', '(\\w+)'").Groups[1].Value;

            Assert.Equal(200, Status(alice.Delete("User/DeleteContact?username=" + b)));
            Assert.DoesNotContain(b, ManageContacts(alice));
            Assert.DoesNotContain(a, ManageContacts(bob));
            // Deleting a contact that no longer exists answers 404.
            Assert.Equal(404, Status(alice.Delete("User/DeleteContact?username=" + b)));
        }

        [Fact]
        public void OnlineContactsAreThoseWhoOpenedHome()
        {
            string a;
            var alice = SignedIn(out a);
            ContactOf(alice, a, new SiteClient());
            // With redirects off, this contact's sign-in stops at the redirect and never loads
            // Home/Home, so it stays offline while the first contact, which followed the redirect
            // to Home, counts as online.
            ContactOf(alice, a, new SiteClient(followRedirects: false));
            var home = SiteClient.Text(alice.Get("Home/Home"));
            var online = Regex.Match(home, "<span id=\"status-(\\w+)\">online</span>").Groups[1].Value;
            var offline = Regex.Match(home, "<span id=\"status-(\\w+)\">offline</span>").Groups[1].Value;
            Assert.NotEqual("", online);
            Assert.NotEqual("", offline);

            var answer = SiteClient.Text(alice.Post("Home/GetOnlineContacts"));
            Assert.Contains("{\"username\":\"" + online + "\",\"status\":true", answer);
            Assert.DoesNotContain(offline, answer);
        }
    }
}
