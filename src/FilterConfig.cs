/*
 * Registers HandleErrorAttribute for every action, so unhandled exceptions can render the error
 * view when custom errors are enabled.
 */
using System.Web;
using System.Web.Mvc;

namespace Chat360Client
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
