/*
 * Serves one page and several JSON endpoints for managing contacts. They list contacts and
 * received requests, send, accept and reject requests, delete a contact, and search users. Each
 * action first requires a session user. It then resolves usernames to User records through
 * userHandler and passes their Ids to contactHandler. Most actions return the handler's integer
 * result as the status field.
 */
using Chat360Client.Models;
using Chat360Client.Models.EF;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace Chat360Client.Controllers
{
    public class UserController : BaseController
    {
        //
        // GET: /User/

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult ManageContacts()
        {

            if (String.IsNullOrEmpty(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");
            // Contacts and the requests the user has received are fetched separately, then
            // combined into one view model by Helper.
            User user = userHandler.GetUserByName(CurrentUser);
            List<User> users = contactHandler.GetUserContacts(user.Id);
            List<Request> requests = contactHandler.RequestsRecievedFromUsers(user.Id);
            ManageContactModel model = Helper.convertToManageContactModel(requests, users);
            return View(model);
        }
        [HttpDelete]
        public ActionResult DeleteContact(String username)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return Json(new { status = HttpStatusCode.Unauthorized });
            User user = userHandler.GetUserByName(CurrentUser);
            User contact = userHandler.GetUserByName(username);
            // An unknown contact name gives NotFound before the handler runs. Any handler result
            // other than ContactDeletedSuccessfully is also reported as NotFound.
            if (contact == null)
                return Json(new { status = HttpStatusCode.NotFound });
            int result = contactHandler.DeleteContact(user.Id, contact.Id);
            if (result == ContactResponseValues.ContactDeletedSuccessfully)
                return Json(new { status = HttpStatusCode.OK });

            return Json(new { status = HttpStatusCode.NotFound });
        }
        [HttpPost]
        public ActionResult AcceptRequest(String username)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return Json(new { status = HttpStatusCode.Unauthorized });
            User user = userHandler.GetUserByName(CurrentUser);
            User sender = userHandler.GetUserByName(username);
            if (sender == null)
                return Json(new { status = HttpStatusCode.NotFound });

            // The named user is the sender and the session user the receiver, so only requests
            // sent to the caller are affected. The handler's integer code is returned unchanged.
            int status = contactHandler.AcceptRequest(sender.Id, user.Id);
            return Json(new { status = status });
        }
        [HttpPost]
        public ActionResult RejectRequest(String username)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return Json(new { status = HttpStatusCode.Unauthorized });
            User user = userHandler.GetUserByName(CurrentUser);
            User sender = userHandler.GetUserByName(username);
            if (sender == null)
                return Json(new { status = HttpStatusCode.NotFound });
            // Arguments go in the same order as in AcceptRequest: sender first, session user
            // second.
            int status = contactHandler.RejectRequest(sender.Id, user.Id);
            return Json(new { status = status });
        }
        [HttpPost]
        public ActionResult SearchUsers(String key)
        {

            if (String.IsNullOrEmpty(CurrentUser))
                return Json(null);

            var user = userHandler.GetUserByName(CurrentUser);
            var users = userHandler.SearchUsersByName(key);
            List<SearchResultModel> usersList = new List<SearchResultModel>();
            foreach (var foundUser in users)
            {
                // The caller is left out of their own search results.
                if (foundUser.username != CurrentUser)
                {
                    var model = new SearchResultModel();
                    // Each hit carries its contact relation to the caller, looked up by the two
                    // usernames.
                    model.status = contactHandler.GetContactStatus(CurrentUser, foundUser.username);
                    model.user = Helper.convertToUserModel(foundUser);
                    // convertToUserModel copies the API key, so it is cleared here before results
                    // about other users are sent.
                    model.user.apikey = null;
                    usersList.Add(model);
                }
            }
            return Json(usersList);
        }
        [HttpPost]
        public ActionResult AddContact(String username)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return Json(null);
            User user = userHandler.GetUserByName(CurrentUser);
            User contact = userHandler.GetUserByName(username);
            if (contact == null)
                return Json(new { status = HttpStatusCode.NotFound });


            // The session user is the sender and the named user the receiver; the handler's code
            // is returned unchanged.
            int result = contactHandler.SendRequest(user.Id, contact.Id);
            return Json(new { status = result });
        }
    }
}
