/*
 * Shared base for the controllers. It gives each one a UserHandler and a ContactsHandler, the
 * session-backed CurrentUser name, and an application-wide table of last-seen times. Actions
 * record activity by writing DateTime.Now under the current user's name. A contact then counts as
 * online while that stamp is about two minutes old or less. GetImageUrl turns a stored photo file
 * name into an app-relative URL.
 */
using Chat360Client.Models;
using Chat360Client.Models.DataBaseHandlers;
using Chat360Client.Models.EF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;


namespace Chat360Client.Controllers
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Each controller instance creates its own handler instances.
        /// </summary>
        protected UserHandler userHandler = new UserHandler();
        protected ContactsHandler contactHandler = new ContactsHandler();

        public String CurrentUser
        {

            get
            {
                // Returns null when no user is in the session. Callers test with
                // String.IsNullOrEmpty, so both null and the empty string set by Logout mean
                // signed out.
                if (Session["User"] != null)
                    return Session["User"].ToString();
                return null;
            }
            set
            {
                Session["User"] = value;
            }
        }
        /// <summary>
        /// Maps each username to the last time recorded for that user. The table is created lazily
        /// in Application state and wrapped with Hashtable.Synchronized, because concurrent
        /// requests write to the same instance.
        /// </summary>
        protected Hashtable onlineUsers
        {
            get
            {
                if (HttpContext.Application["OnlineUsers"] == null)
                {
                    HttpContext.Application["OnlineUsers"] = Hashtable.Synchronized(new Hashtable());

                }
                return (Hashtable)HttpContext.Application["OnlineUsers"];
            }
            set
            {
                HttpContext.Application["OnlineUsers"] = value;
            }
        }
        protected dynamic GetOnlineContactList(String username)
        {
            List<Object> lst = new List<Object>();
            User user = userHandler.GetUserByName(CurrentUser);
            List<User> contacts = contactHandler.GetUserContacts(user.Id);

            // Refreshes the caller's own stamp before the contacts are read.
            this.onlineUsers[CurrentUser] = DateTime.Now;
            contacts.ForEach(x =>
            {
                // Contacts with no stamp are left out of the list. Stamped contacts get status
                // true when the stamp is under 2 minutes old and false otherwise, with the elapsed
                // minutes as lastOnline.
                if (this.onlineUsers.Contains(x.username))
                {


                    DateTime lastOnline = (DateTime)onlineUsers[x.username];
                    if (GetMinutesElapsed(lastOnline) < 2)
                    {
                        lst.Add(new { username = x.username, status = true, lastOnline = GetMinutesElapsed(lastOnline) });
                    }
                    else
                    {
                        lst.Add(new { username = x.username, status = false, lastOnline = GetMinutesElapsed(lastOnline) });
                    }
                }
            });

            return lst;

        }
        protected double GetMinutesElapsed(DateTime time)
        {

            return DateTime.Now.Subtract(time).TotalMinutes;

        }
        protected Boolean isUserOnline(String username)
        {
            if (!this.onlineUsers.Contains(username))
                return false;

            DateTime lastOnline = (DateTime)this.onlineUsers[username];
            double minutes = this.GetMinutesElapsed(lastOnline);

            // The test here is > 2 while GetOnlineContactList uses < 2, so a stamp exactly 2
            // minutes old reads as online here and as offline there.
            if (minutes > 2)
                return false;

            return true;

        }
        public string GetImageUrl(string image, string username)
        {
            // A null or empty image gives the default picture. Otherwise, image "profile.png" for
            // user "u1" gives ~/Uploads/Photo/u1/profile.png, which Url.Content resolves against
            // the application root.
            if (string.IsNullOrEmpty(image))
                return Url.Content("~/Images/defaultUser.png");

            return Url.Content("~/Uploads/Photo/" + username + "/" + image);
        }
    }
}
