/*
 * Wraps HttpClient so tests can make blocking GET, POST and DELETE calls against the site and read
 * back body text and the final path. Each instance keeps its own cookies, so a session lasts
 * across that instance's calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Chat360Client.Tests
{
    /// <summary>
    /// One visitor of the running site (SITE_URL, as test.sh starts it), with its own cookie jar.
    /// </summary>
    public class SiteClient
    {
        /// <summary>
        /// The site address comes from SITE_URL when it is set.
        /// </summary>
        static readonly Uri Root = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/");
        readonly HttpClient client;

        public SiteClient(bool followRedirects = true)
        {
            // Turning redirects off leaves a redirect as the final response instead of following
            // it.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects };
            client = new HttpClient(handler) { BaseAddress = Root };
        }

        public static string NewUsername()
        {
            // Gives u plus 12 hex digits, 13 word characters in all, unique enough to avoid
            // collisions between tests.
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public HttpResponseMessage Get(string path)
        {
            // Blocks on Result so tests stay synchronous.
            return client.GetAsync(path).Result;
        }

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // Fields alternate name and value; an odd count throws IndexOutOfRangeException on the
            // last name.
            for (int i = 0; i < fields.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Post(path, new FormUrlEncodedContent(pairs));
        }

        public HttpResponseMessage Post(string path, HttpContent content)
        {
            return client.PostAsync(path, content).Result;
        }

        public HttpResponseMessage Delete(string path)
        {
            return client.DeleteAsync(path).Result;
        }

        public static string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string PathOf(HttpResponseMessage response)
        {
            // The request behind the final response is the last one after redirects, so this is
            // the path the visitor landed on.
            return response.RequestMessage.RequestUri.AbsolutePath;
        }

        public HttpResponseMessage SignIn(string username, string password)
        {
            return Post("Account/ProcessSignIn", "username", username, "password", password);
        }

        /// <summary>Signs up a new user with a unique name, signs in as it, and returns the name.</summary>
        public string SignUpAndSignIn(string password = "secret")
        {
            var username = NewUsername();
            // Neither response is checked; a failed sign-up shows up later in the calling test.
            Post("Account/ProcessSignUp", "username", username, "password", password);
            SignIn(username, password);
            return username;
        }
    }
}
