/*
 * ASP.NET application class whose only non-empty handler adds CORS headers to every request and
 * answers preflight OPTIONS requests itself; all other lifecycle handlers are empty.
 */
using System;
using System.Web;

namespace QuameTec
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {

        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }
        protected void Application_BeginRequest(Object sender, EventArgs e)
        {

            // Added before the method check, so both preflight and ordinary responses allow any
            // origin.
            HttpContext.Current.Response.AddHeader("Access-Control-Allow-Origin", "*");

            if (HttpContext.Current.Request.HttpMethod == "OPTIONS")
            {
                HttpContext.Current.Response.AddHeader("Access-Control-Allow-Methods", "GET, POST, PUT, DELETE");
                HttpContext.Current.Response.AddHeader("Access-Control-Allow-Headers", "Content-Type, Accept");
                // 1728000 seconds is 20 days, which is how long a browser may cache this preflight
                // answer.
                HttpContext.Current.Response.AddHeader("Access-Control-Max-Age", "1728000");
                // Ends the response here, so an OPTIONS request gets only headers and never
                // reaches a service handler.
                HttpContext.Current.Response.End();
            }

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
