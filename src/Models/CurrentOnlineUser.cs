/*
 * Holds a username and a last-online time as private auto-properties.
 */
using System;
using System.Web;

namespace Chat360Client.Models
{
    public class CurrentOnlineUser
    {
        private String username { get; set; }
        private DateTime lastonline { get; set; }
    }
}
