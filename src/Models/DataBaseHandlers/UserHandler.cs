using System.Collections.Generic;
using System.Linq;
using Chat360Client.Models.EF;
using System.Web;
using System;
using System.Web.SessionState;
using System.Security.Cryptography;

namespace Chat360Client.Models.DataBaseHandlers
{
    /// <summary>
    /// Holds its own DatabaseEntities; changes are saved only through this instance.
    /// </summary>
    public class UserHandler
    {
        DatabaseEntities entities = new DatabaseEntities();

        /// <summary>
        /// Method to check wether a username exists in the database
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool UserExists(string username)
        {
            if (entities.Users.FirstOrDefault(x => x.username == username) == null)
            {
                return false;
            }
            else { return true; }
        }

        /// <summary>
        /// Matches password of a given user name with the salted hash stored in the database
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool UserPasswordMatch(string username, string password)
        {
            var user = entities.Users.FirstOrDefault(x => x.username == username);
            // The input is hashed with the salt taken from the stored value. Equal strings mean
            // the same password.
            if (user == null || HashPassword(password, user.password) != user.password)
            {
                return false;
            }
            else { return true; }
        }

        /// <summary>
        /// Returns the User object for a given user name
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public User GetUserByName(string username)
        {
            return entities.Users.FirstOrDefault(x => x.username == username);
        }

        /// <summary>
        ///  Add a user into the database
        /// </summary>
        /// <param name="loginModel"> LoginModelObject</param>
        /// <returns></returns>
        public bool AddUser(LoginUserModel loginModel)
        {
            var user = new User()
            {
                username = loginModel.username,
                password = HashPassword(loginModel.password),
                created_at = System.DateTime.Now,
            };
            // Each new user gets a fresh GUID string as API key. GetUserFromApiKey looks users up
            // by it.
            user.apiKey = System.Guid.NewGuid().ToString();
            user = entities.Users.Add(user);

            try
            {
                entities.SaveChanges();
            }
            catch (Exception)
            {
                // Any save failure is reported as false, with no detail.
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Get the APi key for a given user name
        /// </summary>
        /// <param name="username"> name of the user</param>
        /// <returns></returns>
        public string GetApiKey(string username)
        {
            var user = GetUserByName(username);
            if (user == null)
            {
                // An unknown user gives an empty string rather than null.
                return "";
            }
            return user.apiKey;
        }

        /// <summary>
        ///  Set the APi key for a given username
        /// </summary>
        /// <param name="username"> name of the user</param>
        /// <param name="ApiKey"> APi key</param>
        /// <returns></returns>
        public bool SetApiKey(string username, string ApiKey)
        {
            var user = GetUserByName(username);
            if (user == null)
            {
                return false;
            }
            user.apiKey = ApiKey;
            try
            {
                entities.SaveChanges();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public List<string> GetAllUsers(string username)
        {
            var list = entities.Users.Where(y => y.username != username).Select(x => x.username);
            if (list != null)
            {
                return list.ToList();
            }
            return null;
        }

        public string GetUserFromApiKey(string apikey)
        {
            // Returns null when no user has this key.
            return (entities.Users.Where(x => x.apiKey == apikey).Select(y => y.username).FirstOrDefault());
        }

        public List<User> SearchUsersByName(string key)
        {
            // The filter runs in the database as part of the query.
            return entities.Users.Where(x => x.username.Contains(key)).ToList();
        }

        public bool ChangePassword(string newPassword, string currentUser)
        {
            var res = GetUserByName(currentUser);
            if (res != null)
            {
                res.password = HashPassword(newPassword);
                // No try block, so a save failure propagates to the caller.
                entities.SaveChanges();
                return true;
            }
            return false;
        }

        public void UpdateProfile(EditProfileModel model, string CurrentUser)
        {
            // Expects CurrentUser to exist; res is used without a null check.
            var res = GetUserByName(CurrentUser);
            res.firstName = model.firstName;
            res.lastName = model.lastName;
            res.aboutMe = model.aboutMe;
            res.image = model.imageUrl;
            entities.SaveChanges();
        }

        /// <summary>
        /// Hashes a password with PBKDF2 into "salt:hash" (Base64), with a new salt or the salt of a stored hash
        /// </summary>
        /// <param name="password"></param>
        /// <param name="storedHash"></param>
        /// <returns></returns>
        private static string HashPassword(string password, string storedHash = null)
        {
            // A null password gives null instead of a hash.
            if (password == null)
            {
                return null;
            }
            // Without a stored hash, a random 16-byte salt is generated. Otherwise the salt before
            // ':' is reused, so the same password reproduces the stored string.
            using (var pbkdf2 = storedHash == null ? new Rfc2898DeriveBytes(password, 16, 10000, HashAlgorithmName.SHA256)
                : new Rfc2898DeriveBytes(password, Convert.FromBase64String(storedHash.Split(':')[0]), 10000, HashAlgorithmName.SHA256))
            {
                // A 16-byte salt gives 24 Base64 chars and the 32-byte hash gives 44, so the
                // result is 69 chars. The iteration count and algorithm are not stored, so
                // changing them makes every existing hash mismatch.
                return Convert.ToBase64String(pbkdf2.Salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }
    }
}
