/*
 * Drives the running site over HTTP through SiteClient to check accounts end to end: sign up, sign
 * in, logout, password change, profile editing with a photo upload, and the API key endpoints.
 * Each test creates users with unique names, so tests do not collide on shared server data. Most
 * assertions read either the final request path after redirects, to see where the site sent the
 * visitor, or fragments of the returned HTML and JSON. Separate SiteClient instances act as
 * separate visitors, because each carries its own cookies and so its own session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Chat360Client.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignUpThenSignInShowsHomeWithTheApiKey()
        {
            var site = new SiteClient();
            var username = SiteClient.NewUsername();
            var password = "secret " + username;
            var signUp = site.Post("Account/ProcessSignUp", "username", username, "password", password);
            Assert.Equal("/Account/SignInSignUp", SiteClient.PathOf(signUp));
            // Climbs four directories from the test output folder to reach the site's data file in
            // the source tree.
            var database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/App_Data/Database.db");
            // The raw password text must not appear anywhere in the data file, so the site must
            // not store it as plain text.
            Assert.DoesNotContain(password, File.ReadAllText(database));

            var home = site.SignIn(username, password);
            Assert.Equal("/Home/Home", SiteClient.PathOf(home));
            // Thirty-six hex digits and dashes is the hyphenated GUID layout, so the home page
            // must show a key of that shape.
            Assert.Matches("<span id=\"apikey\">[0-9a-f-]{36}</span>", SiteClient.Text(home));
        }

        [Fact]
        public void SignUpWithATakenUsernameIsRefused()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn();
            // A fresh client with no session attempts the sign-up, so the refusal comes from the
            // name alone and not from the signed-in state.
            var page = SiteClient.Text(new SiteClient().Post("Account/ProcessSignUp", "username", username, "password", "other"));
            Assert.Contains("Username already exists", page);
        }

        [Fact]
        public void SignInWithAWrongPasswordOrUnknownUserIsRefused()
        {
            var username = new SiteClient().SignUpAndSignIn("secret");
            // Covers a known user with a wrong password and a name that was never registered; both
            // must give the same page and message.
            foreach (var name in new[] { username, SiteClient.NewUsername() })
            {
                var site = new SiteClient();
                var page = site.SignIn(name, "wrong");
                // The path stays at ProcessSignIn because a refused sign-in renders a page instead
                // of redirecting to Home.
                Assert.Equal("/Account/ProcessSignIn", SiteClient.PathOf(page));
                Assert.Contains("Username or password is wrong", SiteClient.Text(page));
                // Home/Home sends visitors without a session to SignInSignUp, which shows the
                // failed attempt left no session behind.
                Assert.Equal("/Account/SignInSignUp", SiteClient.PathOf(site.Get("Home/Home")));
            }
        }

        [Fact]
        public void LogoutLeadsBackToIndex()
        {
            var site = new SiteClient();
            site.SignUpAndSignIn();
            var index = site.Get("Account/Logout");
            Assert.Equal("/", SiteClient.PathOf(index));
            Assert.Contains("Sign in or sign up", SiteClient.Text(index));
            Assert.Equal("/Account/SignInSignUp", SiteClient.PathOf(site.Get("Home/Home")));
        }

        [Fact]
        public void ChangePasswordLetsTheUserSignInWithTheNewPasswordOnly()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn("old");
            // This post relies on the session cookie from SignUpAndSignIn; the new and confirm
            // fields match, so only the old password is checked against the account.
            var page = site.Post("Account/ChangePassword", "oldPassword", "old", "newPassword", "new", "confirmPassword", "new");
            Assert.Contains("Your password was changed.", SiteClient.Text(page));

            // Fresh clients start with no cookies, so each sign-in is judged only on the password
            // given.
            Assert.Equal("/Home/Home", SiteClient.PathOf(new SiteClient().SignIn(username, "new")));
            Assert.Equal("/Account/ProcessSignIn", SiteClient.PathOf(new SiteClient().SignIn(username, "old")));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongOldPasswordAMismatchAndAnEmptyField()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn("old");
            Assert.Contains("Wrong Password", SiteClient.Text(
                site.Post("Account/ChangePassword", "oldPassword", "bad", "newPassword", "new", "confirmPassword", "new")));
            Assert.Contains("Confirm Password must match the new password", SiteClient.Text(
                site.Post("Account/ChangePassword", "oldPassword", "old", "newPassword", "new", "confirmPassword", "other")));
            // Empty new and confirm fields trip the Required rule on newPassword.
            Assert.Contains("New Password is required", SiteClient.Text(
                site.Post("Account/ChangePassword", "oldPassword", "old", "newPassword", "", "confirmPassword", "")));

            // After the three refused attempts the original password must still work, showing none
            // of them changed it.
            Assert.Equal("/Home/Home", SiteClient.PathOf(new SiteClient().SignIn(username, "old")));
        }

        /// <summary>
        /// Posts the profile form as multipart; when photo is null no file part is sent, which
        /// stands for a save that leaves the photo alone. The file name's extension decides the
        /// stored file name checked later.
        /// </summary>
        static HttpResponseMessage SaveProfile(SiteClient site, string firstName, byte[] photo, string fileName = "me.png")
        {
            var form = new MultipartFormDataContent();
            form.Add(new StringContent(firstName), "firstName");
            form.Add(new StringContent("Smith"), "lastName");
            form.Add(new StringContent("About"), "aboutMe");
            if (photo != null)
                form.Add(new ByteArrayContent(photo), "file", fileName);
            return site.Post("Account/EditProfile", form);
        }

        /// <summary>
        /// Returns the src of the img with id photo, or an empty string when the page has no such
        /// tag.
        /// </summary>
        static string PhotoUrl(HttpResponseMessage page)
        {
            return Regex.Match(SiteClient.Text(page), "<img id=\"photo\" src=\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void EditProfileServesTheUploadedPhotoAndKeepsItOnALaterSave()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn();
            var page = SaveProfile(site, "Alice", Encoding.ASCII.GetBytes("photo of " + username));
            Assert.Contains("Your profile was saved.", SiteClient.Text(page));
            var url = PhotoUrl(page);
            // The upload named me.png is stored as profile.png in a folder named after the user.
            Assert.Equal("/Uploads/Photo/" + username + "/profile.png", url);
            // The served file must match the uploaded bytes; they are ASCII text, so comparing
            // strings is enough.
            Assert.Equal("photo of " + username, SiteClient.Text(site.Get(url)));

            page = SaveProfile(site, "Alicia", null);
            Assert.Contains("Your profile was saved.", SiteClient.Text(page));
            // A save without a file must keep the earlier photo URL instead of clearing it.
            Assert.Equal(url, PhotoUrl(site.Get("Account/EditProfile")));
        }

        [Fact]
        public void EditProfileRefusesAShortFirstNameOrAPhotoThatIsNoImageAndSavesNothing()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn();
            var page = SiteClient.Text(SaveProfile(site, "Al", null));
            Assert.Contains("First Name should be atleast 3 characters long", page);
            Assert.Contains("Your profile could not be saved.", page);
            // SaveProfile always sends Smith as the last name, so an empty lastName field after
            // the refused save shows nothing was stored.
            Assert.Contains("id=\"lastName\" name=\"lastName\" type=\"text\" value=\"\"", SiteClient.Text(site.Get("Account/EditProfile")));

            page = SiteClient.Text(SaveProfile(site, "Alice", Encoding.ASCII.GetBytes("notes"), "notes.txt"));
            Assert.Contains("Photo must be a .png, .jpg, .jpeg, .gif or .bmp file", page);
            // Saving notes.txt would have produced profile.txt; a 404 there shows the rejected
            // file was not written.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("Uploads/Photo/" + username + "/profile.txt").StatusCode);
        }

        [Fact]
        public void ValidateUsernameAnswersWhetherTheUserExists()
        {
            var username = new SiteClient().SignUpAndSignIn();
            var site = new SiteClient();
            Assert.Equal("true", SiteClient.Text(site.Post("Account/ValidateUsername", "username", username)));
            Assert.Equal("false", SiteClient.Text(site.Post("Account/ValidateUsername", "username", SiteClient.NewUsername())));
        }

        [Fact]
        public void ApiKeyIsFoundBothWaysAndSetUserApiKeyReplacesIt()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn();
            // Pulls the key out of the JSON answer; the same value must appear on the home page.
            var key = Regex.Match(SiteClient.Text(site.Get("Account/GetUserApiKey?username=" + username)), "\"apikey\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains(key, SiteClient.Text(site.Get("Home/Home")));
            // A client without a session gets status 404 and an empty key even for an existing
            // user.
            Assert.Equal("{\"status\":404,\"apikey\":\"\"}", SiteClient.Text(new SiteClient().Get("Account/GetUserApiKey?username=" + username)));
            // The username comes back in a field named apikey.
            Assert.Equal("{\"status\":200,\"apikey\":\"" + username + "\"}", SiteClient.Text(site.Get("Account/GetUserFromApiKey?apikey=" + key)));

            // NewUsername is reused here only as a source of a unique string for the replacement
            // key.
            var newKey = SiteClient.NewUsername();
            Assert.Equal("{\"status\":200}", SiteClient.Text(site.Post("Account/SetUserApiKey", "apikey", newKey)));
            Assert.Equal("{\"status\":200,\"apikey\":\"" + username + "\"}", SiteClient.Text(site.Get("Account/GetUserFromApiKey?apikey=" + newKey)));
            // After replacement the old key no longer resolves to any user.
            Assert.Equal("{\"status\":404,\"apikey\":\"\"}", SiteClient.Text(site.Get("Account/GetUserFromApiKey?apikey=" + key)));
        }
    }
}
