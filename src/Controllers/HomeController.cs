/*
 * Serves the landing page and the signed-in home page that lists the user's contacts. Home records
 * the user as active in the shared online table, then marks each contact online or offline and
 * resolves its photo URL. GetOnlineContacts returns presence data for the same contacts as JSON.
 */
using Chat360Client.Models;
using Chat360Client.Models.EF;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Chat360Client.Controllers
{
    public class HomeController : BaseController
    {


        public ActionResult Index()
        {

            // Signed-in users are sent straight to Home instead of the landing page.
            if (String.IsNullOrEmpty(CurrentUser))
                return View();
            return RedirectToAction("Home");
        }
        public ActionResult Home()
        {

            if (String.IsNullOrEmpty(CurrentUser)||!userHandler.UserExists(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");

            User currentUser = userHandler.GetUserByName(CurrentUser);
            List<User> contacts = contactHandler.GetUserContacts(currentUser.Id);

            // Records this visit in the presence table before the contacts are checked.
            this.onlineUsers[CurrentUser] = DateTime.Now;
            List<UserModel> contactModel = new List<UserModel>();
            foreach (User contact in contacts)
            {
                UserModel model = Helper.convertToUserModel(contact);
                model.status = isUserOnline(model.username);
                model.imageUrl = GetImageUrl(model.imageUrl, model.username);
                
                contactModel.Add(model);
            }
            // The user's own API key reaches the view through ViewBag.
            ViewBag.Apikey = currentUser.apiKey;
            return View(contactModel);
        }
        public ActionResult GetOnlineContacts()
        {

            // Returns JSON false instead of a list when the session has no valid user.
            if (String.IsNullOrEmpty(CurrentUser) || !userHandler.UserExists(CurrentUser))
                return Json(false);

            return Json(GetOnlineContactList(CurrentUser));
        }







    }
}
