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
            User user1 = userHandler.GetUserByName(username);
            if (user1 == null)
                return Json(new { status = HttpStatusCode.NotFound });
            int result = contactHandler.DeleteContact(user.Id, user1.Id);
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
            User user1 = userHandler.GetUserByName(username);
            if (user1 == null)
                return Json(new { status = HttpStatusCode.NotFound });

            int status = contactHandler.AcceptRequest(user1.Id, user.Id);
            return Json(new { status = status });
        }
        [HttpPost]
        public ActionResult RejectRequest(String username)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return Json(new { status = HttpStatusCode.Unauthorized });
            User user = userHandler.GetUserByName(CurrentUser);
            User user1 = userHandler.GetUserByName(username);
            if (user1 == null)
                return Json(new { status = HttpStatusCode.NotFound });
            int status = contactHandler.RejectRequest(user1.Id, user.Id);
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
            foreach (var user1 in users)
            {
                if (user1.username != CurrentUser)
                {
                    var model = new SearchResultModel();
                    model.status = contactHandler.GetContactStatus(CurrentUser, user1.username);
                    model.user = Helper.convertToUserModel(user1);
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
            User user1 = userHandler.GetUserByName(username);
            if (user1 == null)
                return Json(new { status = HttpStatusCode.NotFound });


            int result = contactHandler.SendRequest(user.Id, user1.Id);
            return Json(new { status = result });
        }
    }
}
