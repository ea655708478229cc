/*
 * Copies EF User and Request entities into the view models the controllers send to views and JSON.
 * convertToUserModel is the building block that convertToManageContactModel applies to each
 * request sender and each contact.
 */
using Chat360Client.Models;
using Chat360Client.Models.EF;
using System.Collections.Generic;
using System.Web;

namespace Chat360Client
{
    public class Helper
    {
        public static UserModel convertToUserModel(User user)
        {
            UserModel model = new UserModel();

            model.id = user.Id;
            model.imageUrl = user.image;
            model.username = user.username;
            // The API key is copied as well, so callers that send the model about other users must
            // clear it.
            model.apikey = user.apiKey;
            model.aboutme = user.aboutMe;
            model.firstName = user.firstName;
            model.lastName = user.lastName;

            return model;
        }
        public static EditProfileModel convertToEditProfile(User user)
        {

            EditProfileModel model = new EditProfileModel();
            model.id = user.Id;
            // imageUrl holds the stored file name here, not a URL; EditProfile resolves it
            // afterwards.
            model.imageUrl = user.image;
            model.username = user.username;
            model.aboutMe = user.aboutMe;
            model.firstName = user.firstName;
            model.lastName = user.lastName;

            return model;
        }
        public static ManageContactModel convertToManageContactModel(List<Request> requests, List<User> users)
        {
            List<RequestModel> _requests = new List<RequestModel>();
            foreach (Request request in requests)
            {
                RequestModel model = new RequestModel();
                model.user = Helper.convertToUserModel(request.Sender);
                // Status is cast to int and the date formatted with ToString in the current
                // culture, so the model carries plain values.
                model.status = (int)request.Status;
                model.date = request.Date.ToString();
                _requests.Add(model);
            }

            List<UserModel> _users = new List<UserModel>();
            foreach (User user in users)
            {
                UserModel model = Helper.convertToUserModel(user);
                _users.Add(model);
            }
            ManageContactModel contactModel = new ManageContactModel();

            contactModel.Contacts = _users;
            contactModel.Requests = _requests;

            return contactModel;

        }
    }
}
