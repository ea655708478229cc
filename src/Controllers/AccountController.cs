/*
 * Handles the account pages and JSON endpoints: sign-up, sign-in and sign-out, password change,
 * profile editing with photo upload, and reading or setting a user's API key. Every action works
 * through the userHandler inherited from BaseController. Signed-in state is the session-backed
 * CurrentUser name, which ProcessSignIn sets and Logout clears. Page actions redirect to
 * SignInSignUp when the session holds no user. JSON actions report their outcome as an
 * HttpStatusCode field inside the JSON body.
 */
using Chat360Client.Models;
using Chat360Client.Models.DataBaseHandlers;
using Chat360Client.Models.EF;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace Chat360Client.Controllers
{
    public class AccountController : BaseController
    {
        /// <summary>
        /// Values written to the model's status field: SUCCESS after a completed save, FAILURE when
        /// no save happened, and OTHER when ViewBag.error carries the reason.
        /// </summary>
        const int SUCCESS = 1;
        const int FAILURE = 2;
        const int OTHER = 3;

        [HttpPost]
        public ActionResult ProcessSignUp(LoginUserModel loginModel)
        {

            // A taken name adds a model error and falls through to redisplay the form with the
            // submitted values; only a new name reaches AddUser.
            if (userHandler.UserExists(loginModel.username))
                ModelState.AddModelError("username", "Username already exists");
            else
            {
                bool result = userHandler.AddUser(loginModel);
                if (result)
                {
                    // After a successful add the action redirects rather than rendering, so the
                    // browser's next request is a GET of the sign-in page.
                    return RedirectToAction("SignInSignUp");
                }
                else
                    ModelState.AddModelError("password", "There was an error adding record");
            }
            return View("SignInSignUp", loginModel);
        }
        [HttpGet]
        public ActionResult SignInSignUp()
        {
            // A session that already holds a user skips the form and goes to the home page.
            if (!String.IsNullOrEmpty(CurrentUser))
            {
                return RedirectToAction("Home", "Home");
            }

            return View(new LoginUserModel());
        }
        [HttpPost]
        public ActionResult ProcessSignIn(LoginUserModel signInModel)
        {

            // The unknown-user and wrong-password branches add the same message under the signIn
            // key, so the page shows the same text in either case.
            if (userHandler.UserExists(signInModel.username))
            {
                if (userHandler.UserPasswordMatch(signInModel.username, signInModel.password))
                {
                    // Storing the name in the session is what every other action checks to treat
                    // the caller as signed in.
                    CurrentUser = signInModel.username;
                    return RedirectToAction("Home", "Home");
                }
                else
                {
                    ModelState.AddModelError("signIn", "Username or password is wrong");
                    return View("SignInSignUp");
                }


            }
            else
            {
                ModelState.AddModelError("signIn", "Username or password is wrong");
                return View("SignInSignUp");
            }


        }
        [HttpGet]
        public ActionResult GetUserApiKey(String username)
        {
            // The key is returned only when the requested name equals the session user and that
            // user exists; otherwise the response is NotFound with an empty key. With no one
            // signed in, CurrentUser is null, so any non-null username fails the first test.
            if (username == CurrentUser && userHandler.UserExists(username))
            {
                var apikey = userHandler.GetApiKey(username);
                return Json(new { status = HttpStatusCode.OK, apikey }, JsonRequestBehavior.AllowGet);

            }
            else
                return Json(new { status = HttpStatusCode.NotFound, apikey = "" }, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult SetUserApiKey(String apikey)
        {
            // The key is written for the session user, never for a user named in the request.
            if (userHandler.UserExists(CurrentUser))
            {
                userHandler.SetApiKey(CurrentUser, apikey);
                return Json(new { status = HttpStatusCode.OK }, JsonRequestBehavior.AllowGet);
            }
            else
                return Json(new { status = HttpStatusCode.NotFound });
        }
        [HttpGet]
        public ActionResult GetUserFromApiKey(String apikey)
        {
            // This is a reverse lookup, and a null or empty name from the handler means no match.
            // On a match the user name is returned in the field named apikey.
            var user = userHandler.GetUserFromApiKey(apikey);
            if (!String.IsNullOrEmpty(user))
            {
                return Json(new { status = HttpStatusCode.OK, apikey = user }, JsonRequestBehavior.AllowGet);
            }
            return Json(new { status = HttpStatusCode.NotFound, apikey = "" }, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public ActionResult Logout()
        {
            // An empty string counts as signed out because every check here uses
            // String.IsNullOrEmpty.
            CurrentUser = "";
            return RedirectToAction("Index", "Home");
        }

        public ActionResult ValidateUsername(String username)
        {

            // Answers true when the name is already taken and false otherwise.
            if (userHandler.UserExists(username))
                return Json(true);
            else
                return Json(false);
        }
        [HttpGet]
        public ActionResult ChangePassword()
        {
            // The action also requires the user record to exist, because the session can hold a
            // name that no longer matches a user.
            if (String.IsNullOrEmpty(CurrentUser) || !userHandler.UserExists(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");

            var user = userHandler.GetUserByName(CurrentUser);
            ChangePasswordModel changePasswordModel = new ChangePasswordModel();
            // The stored image file name becomes a URL; an empty name gives the default picture.
            changePasswordModel.imageUrl = GetImageUrl(user.image, CurrentUser);
            return View(changePasswordModel);
        }
        [HttpPost]
        public ActionResult ChangePassword(ChangePasswordModel model)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");

            // The image URL is recomputed from the stored user on every post, whatever the form
            // sent.
            var user = userHandler.GetUserByName(CurrentUser);
            model.imageUrl = GetImageUrl(user.image, CurrentUser);
            if (ModelState.IsValid)
            {

                // The checks run in order: old password, then confirmation. The first one that
                // fails sets ViewBag.error and status OTHER, then returns without changing the
                // password.
                if (!userHandler.UserPasswordMatch(CurrentUser, model.oldPassword))
                {
                   
                    ViewBag.error = "Wrong Password";
                    model.status = OTHER;
                    return View(model);
                }
                if (model.newPassword != model.confirmPassword)
                {
                    
                    ViewBag.error = "Confirm Password must match the new password";
                    model.status = OTHER;
                    return View(model);
                }

                // Status becomes SUCCESS or FAILURE from the handler's result. An invalid
                // ModelState skips this whole block and leaves status unchanged.
                var result = userHandler.ChangePassword(model.newPassword, CurrentUser);
                if (result)
                {
                    model.status = SUCCESS;
                }
                else
                    model.status = FAILURE;




            }
            return View(model);
        }
        [HttpGet]
        public ActionResult EditProfile()
        {
            if (String.IsNullOrEmpty(CurrentUser) || !userHandler.UserExists(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");

            var user = userHandler.GetUserByName(CurrentUser);
            Models.EditProfileModel model = Helper.convertToEditProfile(user);
            model.imageUrl = GetImageUrl(model.imageUrl, model.username);
            return View(model);
        }
        [HttpPost]
        public ActionResult EditProfile(EditProfileModel model, HttpPostedFileBase file)
        {
            if (String.IsNullOrEmpty(CurrentUser))
                return RedirectToAction("SignInSignUp", "Account");

            var user = userHandler.GetUserByName(CurrentUser);

            // Username and image come from the stored record, not the form. imageUrl holds the
            // stored file name until a new photo replaces it.
            model.username = user.username;
            model.imageUrl = user.image;
            // The extension is lower-cased before the check, so photo.PNG passes. A missing file,
            // or one with no name, skips the check.
            if (file != null && !String.IsNullOrEmpty(file.FileName) && !new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Contains(Path.GetExtension(file.FileName).ToLowerInvariant()))
                ModelState.AddModelError("file", "Photo must be a .png, .jpg, .jpeg, .gif or .bmp file");

            if (ModelState.IsValid)
            {
                if (file != null && !String.IsNullOrEmpty(file.FileName))
                {
                    // The photo is saved as "profile" plus the original extension, case kept,
                    // under Uploads/Photo/<username>/. For example, me.JPG becomes profile.JPG. A
                    // later upload with the same extension overwrites the earlier file.
                    var photoName = "profile" + System.IO.Path.GetExtension(file.FileName);
                    var username = CurrentUser;
                    var path = System.IO.Path.Combine(Server.MapPath("~/Uploads/Photo/"), username, photoName);
                    // The per-user folder is created on the first upload.
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    }
                    file.SaveAs(path);

                    model.imageUrl = photoName;

                }

                // UpdateProfile receives the model with imageUrl set to either the stored file
                // name or the newly saved one.
                userHandler.UpdateProfile(model,CurrentUser);
                model.status = SUCCESS;

            }
            // Anything short of a completed update is reported as FAILURE, including a rejected
            // extension or other invalid input.
            if (model.status != SUCCESS)
            {
                model.status = FAILURE;
            }
            // The display URL is built from user.image as it was read at the start of this
            // request.
            model.imageUrl = GetImageUrl(user.image, CurrentUser);
            return View(model);
        }
        private Boolean ValidateProfileData(EditProfileModel model)
        {
            return true;
        }
    }
}
