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
            var signUp = site.Post("Account/ProcessSignUp", "username", username, "password", "secret");
            Assert.Equal("/Account/SignInSignUp", SiteClient.PathOf(signUp));

            var home = site.SignIn(username, "secret");
            Assert.Equal("/Home/Home", SiteClient.PathOf(home));
            Assert.Matches("<span id=\"apikey\">[0-9a-f-]{36}</span>", SiteClient.Text(home));
        }

        [Fact]
        public void SignUpWithATakenUsernameIsRefused()
        {
            var site = new SiteClient();
            var username = site.SignUpAndSignIn();
            var page = SiteClient.Text(new SiteClient().Post("Account/ProcessSignUp", "username", username, "password", "other"));
            Assert.Contains("Username already exists", page);
        }

        [Fact]
        public void SignInWithAWrongPasswordOrUnknownUserIsRefused()
        {
            var username = new SiteClient().SignUpAndSignIn("secret");
            foreach (var name in new[] { username, SiteClient.NewUsername() })
            {
                var site = new SiteClient();
                var page = site.SignIn(name, "wrong");
                Assert.Equal("/Account/ProcessSignIn", SiteClient.PathOf(page));
                Assert.Contains("Username or password is wrong", SiteClient.Text(page));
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
    }
}
