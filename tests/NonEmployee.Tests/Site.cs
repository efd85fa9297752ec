/*
 * Sets up the hosted site once for the test collection and gives each test a browser on the
 * deductee page. SiteFixture finds the repository root and copies the test assembly into the
 * site's Bin so the hosted domain can load Host. It then creates the application host, sends one
 * warm-up request and starts the PAN service stub on a fixed port; Dispose stops the stub and
 * deletes the copy. PageTest reloads the schema, resets the licence and settings, and opens a new
 * Browser before each case. Browser keeps the cookie and form fields of the last answer and builds
 * postbacks from them, reading the HTML with regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace Jalsano.TDS.Tests
{
    /// <summary>
    /// The site hosted in the test's process, its assembly with Host copied into the site's Bin for the run.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        private readonly string _copy;
        private readonly Process _panService;

        public SiteFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one directory at a time from the output directory until it finds one holding
            // src/SourceCode. TrimEnd drops a trailing slash so GetDirectoryName steps to the
            // parent.
            while (!Directory.Exists(Path.Combine(root, "src", "SourceCode")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            Schema = File.ReadAllText(Path.Combine(root, "db", "schema.sql"));
            string site = Path.Combine(root, "src", "SourceCode");
            _copy = Path.Combine(site, "Bin", Path.GetFileName(typeof(Host).Assembly.Location));
            // Host's type is loaded in the new domain from the site's Bin, so the copy must be in
            // place before CreateApplicationHost; overwriting replaces any copy left from an
            // earlier run.
            File.Copy(typeof(Host).Assembly.Location, _copy, true);
            Host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
            // A first request compiles the page and makes the app settings that Host.SetAppSetting changes.
            Host.Process("Deductee/NonEmployee.aspx", string.Empty, null, null);
            // The stub runs under mono with the port as its argument and stays up until Dispose
            // kills it.
            _panService = Process.Start("mono", Path.Combine(root, "stubs", "bin", "NsdlPanService.exe") + " " + PanServicePort);
        }

        public Host Host { get; private set; }

        public string Schema { get; private set; }

        /// <summary>
        /// The port of the NSDL stand-in that the tests start, beside the one the README's start runs.
        /// </summary>
        public const int PanServicePort = 8092;

        public void Dispose()
        {
            _panService.Kill();
            File.Delete(_copy);
        }
    }

    /// <summary>
    /// Classes in one xUnit collection share this single fixture and do not run in parallel, which
    /// the shared Host, settings and database need.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// Each case starts from the schema's rows, a refusing licence, Web.config's settings and a new session.
    /// </summary>
    [Collection("Site")]
    public abstract class PageTest
    {
        protected PageTest(SiteFixture site)
        {
            Host = site.Host;
            // Reloading the schema before each case drops rows from earlier cases. Reset then
            // clears flags and settings, so derived constructors grant what they need after this.
            Host.Execute(site.Schema);
            Host.Reset();
            // A new Browser has no cookie, so its first request starts a new session.
            Page = new Browser(Host);
        }

        protected Host Host { get; private set; }

        protected Browser Page { get; private set; }

        protected void AddDeductee(int serialNumber, string name, string pan, string referenceNumber = "", int branchId = 2)
        {
            // Only the name has its quotes doubled. Branch 2 is the branch the page lists, and
            // ListTests uses branch 3 for a row that must stay hidden.
            Host.Execute(string.Format("INSERT INTO deductee (BranchID, SerialNumber, Salutation, DeducteeName, StateID, IsApplicable26, IsApplicable27," +
                " IsApplicable27E, PAN, DeducteeCode, IsTransporter, ReferenceNumber, CreatedOn) VALUES ({0}, {1}, 1, '{2}', 29, 1, 1, 1, '{3}', 2, 0, '{4}', NOW())",
                branchId, serialNumber, name.Replace("'", "''"), pan, referenceNumber));
        }
    }

    /// <summary>
    /// A browser on the page: keeps the session cookie and the last form, posts it back as a user's click would.
    /// </summary>
    public class Browser
    {
        private const string PagePath = "Deductee/NonEmployee.aspx";
        private readonly Host _host;
        private string _cookie;
        /// <summary>
        /// Keys are full control names; each 200 answer replaces the whole set.
        /// </summary>
        private Dictionary<string, string> _fields = new Dictionary<string, string>();

        public Browser(Host host)
        {
            _host = host;
        }

        public Answer Last { get; private set; }

        public string Html
        {
            get { return Last.Body; }
        }

        public Answer Get(string query = "")
        {
            return Send(query, null);
        }

        public string this[string name]
        {
            get
            {
                string value;
                // Gives null for a field the form would not post, such as a disabled input or an
                // unchecked box.
                return _fields.TryGetValue(Name(name), out value) ? value : null;
            }
        }

        public Browser Set(string name, string value)
        {
            // Removing a field works like unchecking a box: it is left out of the next post.
            if (value == null)
            {
                _fields.Remove(Name(name));
            }
            else
            {
                _fields[Name(name)] = value;
            }
            return this;
        }

        public Answer Click(string button)
        {
            // The clicked button is posted with its own ID as its value; ReadForm never stores
            // buttons, so no other button is sent.
            return Post(new Dictionary<string, string> { { Name(button), button } });
        }

        /// <summary>
        /// A postback raised by a link or an AutoPostBack control, by its name ("rptNonEmployee$ctl01$hlnkEdit").
        /// </summary>
        public Answer PostBack(string target, string argument = "")
        {
            return Post(new Dictionary<string, string> { { "__EVENTTARGET", Name(target) }, { "__EVENTARGUMENT", argument } });
        }

        /// <summary>
        /// The Edit (LoadData) or Delete (DeleteData) link of the listed row that shows the text.
        /// </summary>
        public Answer Command(string link, string rowText)
        {
            // Uses the first table row containing the text and posts back the link's full name
            // found in it. First throws when no row matches.
            string row = Regex.Matches(Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).First(r => r.Contains(rowText));
            return PostBack(Regex.Match(row, "(rptNonEmployee\\$ctl\\d+\\$" + link + ")").Value);
        }

        public bool IsDisabled(string name)
        {
            // A control counts as disabled when its tag has a disabled attribute or the
            // aspNetDisabled class.
            return Regex.IsMatch(Html, "<[^>]*name=\"" + Regex.Escape(Name(name)) + "\"[^>]*(disabled=|aspNetDisabled)");
        }

        /// <summary>
        /// The alert() messages of the last answer.
        /// </summary>
        public List<string> Alerts
        {
            // Captures the text between alert(' and '); as written in the script, escapes
            // included.
            get { return Regex.Matches(Html, "alert\\('(.*?)'\\);").Cast<Match>().Select(m => m.Groups[1].Value).ToList(); }
        }

        private Answer Post(Dictionary<string, string> extra)
        {
            // Works on a copy so the extra values do not stick to the stored form. Blanking the
            // event fields means a plain click carries no leftover event target.
            Dictionary<string, string> fields = new Dictionary<string, string>(_fields);
            fields["__EVENTTARGET"] = fields["__EVENTARGUMENT"] = string.Empty;
            foreach (KeyValuePair<string, string> field in extra)
            {
                fields[field.Key] = field.Value;
            }
            // Posts with an empty query string; names and values are URL-encoded.
            return Send(string.Empty, string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
        }

        private Answer Send(string query, string body)
        {
            Last = _host.Process(PagePath, query, body, _cookie);
            // An answer without Set-Cookie keeps the earlier session cookie.
            _cookie = Last.Cookie ?? _cookie;
            // Only a 200 answer replaces the form, so after a redirect or error the next post
            // reuses the previous fields.
            if (Last.Status == 200)
            {
                _fields = ReadForm(Last.Body);
            }
            return Last;
        }

        private static string Name(string name)
        {
            // "txtCity" becomes "ctl00$main$txtCity", while names starting with "__" or "ctl00$"
            // pass through unchanged; an empty name becomes "ctl00$main$".
            return name.StartsWith("__") || name.StartsWith("ctl00$") ? name : "ctl00$main$" + name;
        }

        /// <summary>
        /// What a browser would post of the form: enabled inputs (checkboxes when checked, no buttons) and the selected options.
        /// </summary>
        private static Dictionary<string, string> ReadForm(string html)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input([^>]*)>"))
            {
                Dictionary<string, string> attributes = Attributes(input.Groups[1].Value);
                // An input without a type is treated as text.
                string type = attributes.ContainsKey("type") ? attributes["type"] : "text";
                if (attributes.ContainsKey("name") && !attributes.ContainsKey("disabled") && (type == "text" || type == "hidden" || (type == "checkbox" && attributes.ContainsKey("checked"))))
                {
                    // A checked box with no value attribute posts "on", as browsers do.
                    fields[attributes["name"]] = attributes.ContainsKey("value") ? attributes["value"] : (type == "checkbox" ? "on" : string.Empty);
                }
            }
            foreach (Match select in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Dictionary<string, string> attributes = Attributes(select.Groups[1].Value);
                List<Dictionary<string, string>> options = Regex.Matches(select.Groups[2].Value, "<option([^>]*)>").Cast<Match>().Select(o => Attributes(o.Groups[1].Value)).ToList();
                // Uses the option marked selected, or else the first one. A list box, which has a
                // size attribute, with nothing selected posts nothing; lstDetails is an example.
                Dictionary<string, string> selected = options.FirstOrDefault(o => o.ContainsKey("selected")) ?? (attributes.ContainsKey("size") ? null : options.FirstOrDefault());
                if (selected != null && !attributes.ContainsKey("disabled"))
                {
                    // Disabled selects are left out, like disabled inputs.
                    fields[attributes["name"]] = selected["value"];
                }
            }
            return fields;
        }

        private static Dictionary<string, string> Attributes(string tag)
        {
            // Matches only double-quoted attributes and lowercases their names; the first
            // occurrence wins and values are HTML-decoded, so &#39; reads as an apostrophe.
            return Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").Cast<Match>().GroupBy(m => m.Groups[1].Value.ToLowerInvariant())
                .ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
        }
    }
}
