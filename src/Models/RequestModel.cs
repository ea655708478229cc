/*
 * View model for one request: the other user, the date held as text, and an int status.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Chat360Client.Models
{
    public class RequestModel
    {
        public UserModel user { get; set; }
        public String date { get; set; }
        public int status { get; set; }
    }
}
