/*
 * Search result: one user and an int status code.
 */
using System.ComponentModel.DataAnnotations;

namespace Chat360Client.Models
{
    public class SearchResultModel
    {
        public UserModel user { get; set; }
        public int status { get; set; }
    }
}
