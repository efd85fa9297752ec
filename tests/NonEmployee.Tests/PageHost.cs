/*
 * Bridges the test process and the ASP.NET application hosted in its own application domain. Host
 * is created inside that domain and, as a MarshalByRefObject, is called by the tests through a
 * proxy. Process wraps page, query string, form body and cookie in a Request, runs it through
 * HttpRuntime and returns the Answer, which is Serializable so it is copied back to the caller.
 * Grant, Reset and SetAppSetting change in place the licence flags and configuration that pages
 * read on later requests, and Execute and Scalar run SQL through the site's data layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using Jalsano;
using Jalsano.TDS.BusinessLayer;
using Jalsano.WebLicense;

namespace Jalsano.TDS.Tests
{
    /// <summary>
    /// Runs inside the hosted web application: serves requests, grants licence flags and app settings by the test's own
    /// call, and runs SQL with the site's connection string.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// Holds the value each key had before its first SetAppSetting, which Reset writes back.
        /// Being static, it lives as long as the hosted domain and spans test cases.
        /// </summary>
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

        public override object InitializeLifetimeService()
        {
            // A null lease lets the proxy's object live for the whole run instead of expiring
            // between test calls.
            return null;
        }

        public Answer Process(string page, string query, string body, string cookie)
        {
            StringWriter output = new StringWriter();
            Request request = new Request(page, query, body, cookie, output);
            HttpRuntime.ProcessRequest(request);
            // The page writes its output to the StringWriter, and Body is taken from it after
            // ProcessRequest returns.
            request.Answer.Body = output.ToString();
            return request.Answer;
        }

        private static Dictionary<Access, bool> AccessControls
        {
            // The flags belong to the licence feature keyed by the current FinancialYear app
            // setting. Changing that setting changes which dictionary Grant and Reset write to.
            get { return ApplicationHelper.Current.License.Features[ConfigurationManager.AppSettings["FinancialYear"]].AccessControls; }
        }

        public void Grant(params Access[] accesses)
        {
            foreach (Access access in accesses)
            {
                // Grants add up: flags granted earlier stay on until Reset.
                AccessControls[access] = true;
            }
        }

        /// <summary>
        /// Refuses every flag again and puts back the app settings of Web.config.
        /// </summary>
        public void Reset()
        {
            foreach (Access access in Enum.GetValues(typeof(Access)))
            {
                // Every Access value is turned off, not only the ones granted.
                AccessControls[access] = false;
            }
            // Restores each recorded key. The keys stay in Settings, so later changes still keep
            // the first recorded value.
            foreach (KeyValuePair<string, string> setting in new List<KeyValuePair<string, string>>(Settings))
            {
                SetAppSetting(setting.Key, setting.Value);
            }
        }

        /// <summary>
        /// Sets an app setting as the site's pages read it (Mono keeps the app settings of each path apart).
        /// </summary>
        public void SetAppSetting(string key, string value)
        {
            // Recording only the first time keeps the value from before any test changed it.
            if (!Settings.ContainsKey(key))
            {
                Settings.Add(key, ConfigurationManager.AppSettings[key]);
            }
            // The appSettings collections are read-only. The non-public IsReadOnly flag of
            // NameObjectCollectionBase is cleared for the write and then set again.
            PropertyInfo readOnly = typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string path in new[] { "/", "/Deductee/NonEmployee.aspx" })
            {
                NameValueCollection settings = (NameValueCollection)WebConfigurationManager.GetSection("appSettings", path);
                readOnly.SetValue(settings, false);
                settings[key] = value;
                readOnly.SetValue(settings, true);
            }
        }

        public int Execute(string sql)
        {
            return DataAccess.Execute(sql);
        }

        public string Scalar(string sql)
        {
            // Convert.ToString turns a null or DBNull result into "", which is what the tests
            // compare against.
            return Convert.ToString(DataAccess.Scalar(sql));
        }

        public string Encrypt(string value)
        {
            return Jalsano.Framework.RijndaelManagedEncryptDecrypt.Encrypt(value, ConfigurationManager.AppSettings["QueryStringKey"]);
        }
    }

    [Serializable]
    public class Answer
    {
        /// <summary>
        /// Status, Location and Cookie are filled from the response as it is sent; Cookie holds
        /// only the name=value part.
        /// </summary>
        public int Status;
        public string Location;
        public string Cookie;
        public string Body;
    }

    /// <summary>
    /// A GET (no body) or form POST to one page of the site.
    /// </summary>
    public class Request : SimpleWorkerRequest
    {
        private readonly string _page;
        private readonly byte[] _body;
        private readonly string _cookie;

        public Request(string page, string query, string body, string cookie, TextWriter output) : base(page, query, output)
        {
            _page = page;
            // A null body makes the request a GET. An empty string still makes a POST, with length
            // 0.
            _body = body == null ? null : Encoding.UTF8.GetBytes(body);
            _cookie = cookie;
            Answer = new Answer();
        }

        public Answer Answer { get; private set; }

        public override string GetUriPath() { return "/" + _page; }
        public override string GetFilePath() { return "/" + _page; }
        public override string GetPathInfo() { return string.Empty; }
        /// <summary>
        /// The page file on disk is resolved under the application's physical root.
        /// </summary>
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, _page); }
        public override string GetHttpVerbName() { return _body == null ? "GET" : "POST"; }
        public override byte[] GetPreloadedEntityBody() { return _body; }
        /// <summary>
        /// The whole body is handed over at once, so the runtime reads nothing further.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            switch (index)
            {
                // Content headers are sent only with a POST body; the cookie header carries the
                // stored name=value.
                case HeaderContentType: return _body == null ? null : "application/x-www-form-urlencoded";
                case HeaderContentLength: return _body == null ? null : _body.Length.ToString();
                case HeaderCookie: return _cookie;
                default: return base.GetKnownRequestHeader(index);
            }
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Answer.Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Location is kept for redirects, Set-Cookie is recorded, and all other headers are
            // dropped.
            if (index == HeaderLocation)
            {
                Answer.Location = value;
            }
            else if (index == HeaderSetCookie)
            {
                SetCookie(value);
            }
        }

        /// <summary>
        /// A Set-Cookie that arrives as an unknown header is handled the same way.
        /// </summary>
        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Set-Cookie")
            {
                SetCookie(value);
            }
        }

        private void SetCookie(string value)
        {
            // Keeps the text before the first ';', so "name=value; path=/" becomes "name=value".
            // When several cookies are set, the last one wins.
            Answer.Cookie = value.Split(';')[0];
        }
    }
}
