/*
 * Shares among all test classes one HttpClient that does not follow redirects, base URLs and token
 * from environment variables, a reader for the site's log and a JSON poster. FormPage scrapes a
 * returned page with regular expressions into the name and value pairs a browser would submit, and
 * Click posts them back with some changed, parsing the reply the same way. Open and Post first
 * await Installed, so the unsigned install visit happens before any signed request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace FormPlugin_OralHealth.Tests
{
    /// <summary>The site that ./run.sh test serves, and its form page as a browser sees it.</summary>
    static class Site
    {
        /// <summary>
        /// Token stays null when its variable is unset, which puts an empty AuthToken into every
        /// URL.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("ORALHEALTH_URL") ?? "http://127.0.0.1:8080";
        public static readonly string Token = Environment.GetEnvironmentVariable("ORALHEALTH_AUTHTOKEN");
        public static readonly string FormUrl = Url + "/Plugins/OralHealth/";
        /// <summary>
        /// Redirects are not followed, so a 302 and its Location reach the caller.
        /// </summary>
        public static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public static string Log()
        {
            // FileShare.ReadWrite allows reading while the site's logger holds the file open; the
            // whole file is returned, so lines from earlier requests match too.
            using (var reader = new StreamReader(new FileStream(Environment.GetEnvironmentVariable("ORALHEALTH_LOG"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>POSTs the request to the plug-in's controller; the reply's status and JSON.</summary>
        public static async Task<Tuple<HttpStatusCode, JToken>> Post(JObject request, string token = null)
        {
            await Installed.Value;
            var response = await Http.PostAsync(Url + "/api/OralHealthForm?AuthToken=" + (token ?? Token),
                new StringContent(request.ToString(), Encoding.UTF8, "application/json"));
            // The body is parsed as JSON whatever the status, so a reply without JSON makes this
            // throw.
            return Tuple.Create(response.StatusCode, JToken.Parse(await response.Content.ReadAsStringAsync()));
        }

        /// <summary>The first unsigned visit installs the plug-in; the form pages of the tests need its document type.</summary>
        public static readonly Lazy<Task<HttpResponseMessage>> Installed = new Lazy<Task<HttpResponseMessage>>(Install);

        /// <summary>
        /// Installed wraps the first call in a Lazy, whose default thread-safe mode hands every
        /// awaiting caller the same task.
        /// </summary>
        public static async Task<HttpResponseMessage> Install()
        {
            return await Http.GetAsync(FormUrl + "OralHealthForm.aspx");
        }
    }

    class FormPage
    {
        public string Html { get; private set; }
        string _action;
        readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public static async Task<FormPage> Open(string query)
        {
            await Site.Installed.Value;
            return Parse(await Site.Http.GetStringAsync(Site.FormUrl + "OralHealthForm.aspx?AuthToken=" + Site.Token + query));
        }

        static FormPage Parse(string html)
        {
            var page = new FormPage { Html = html };
            page._action = WebUtility.HtmlDecode(Regex.Match(html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
            foreach (Match m in Regex.Matches(html, "<input ([^>]*)>"))
            {
                var a = Attributes(m.Groups[1].Value);
                string name, type;
                if (!a.TryGetValue("name", out name)) continue;
                a.TryGetValue("type", out type);
                if (type == "submit") continue;
                if (type == "checkbox" || type == "radio")
                {
                    // Checked boxes and radios post their value or "on", as browsers do; unchecked
                    // ones are left out, so Value gives null for them.
                    if (a.ContainsKey("checked")) page._fields[name] = a.ContainsKey("value") ? a["value"] : "on";
                }
                else
                {
                    page._fields[name] = a.ContainsKey("value") ? a["value"] : "";
                }
            }
            foreach (Match m in Regex.Matches(html, "<select [^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>(.*?)</option>").Cast<Match>().ToList();
                // The option whose attributes contain "selected", else the first, as a browser
                // would post; a list without options is skipped.
                var selected = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.FirstOrDefault();
                if (selected == null) continue;
                var value = Attributes(selected.Groups[1].Value);
                page._fields[m.Groups[1].Value] = value.ContainsKey("value") ? value["value"] : WebUtility.HtmlDecode(selected.Groups[2].Value);
            }
            return page;
        }

        /// <summary>
        /// A bare attribute such as checked maps to "", and a repeated name keeps its first value.
        /// </summary>
        static Dictionary<string, string> Attributes(string tag)
        {
            return Regex.Matches(tag, "([\\w-]+)(?:=\"([^\"]*)\")?").Cast<Match>()
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
        }

        /// <summary>Posts the form back with the given fields changed (null: not posted) by the button of that ID.</summary>
        public async Task<FormPage> Click(string button, params string[] nameValues)
        {
            var fields = new Dictionary<string, string>(_fields);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                if (nameValues[i + 1] == null) fields.Remove(nameValues[i]);
                else fields[nameValues[i]] = nameValues[i + 1];
            }
            // WebForms finds the clicked button by its name in the post, so this relies on the
            // button's name matching its ID; Parse leaves submit buttons out so only this one is
            // posted.
            fields[button] = button;
            var response = await Site.Http.PostAsync(Site.FormUrl + _action, new FormUrlEncodedContent(fields));
            return Parse(await response.Content.ReadAsStringAsync());
        }

        public bool Has(string id)
        {
            return Html.Contains("id=\"" + id + "\"");
        }

        public string Label(string id)
        {
            // Gives "" when the span is missing, the same as when it is empty.
            return WebUtility.HtmlDecode(Regex.Match(Html, "<span id=\"" + id + "\"[^>]*>(.*?)</span>").Groups[1].Value);
        }

        public bool Checked(string id)
        {
            return Regex.Matches(Html, "<input [^>]*>").Cast<Match>().Any(m => m.Value.Contains("id=\"" + id + "\"") && m.Value.Contains("checked"));
        }

        public string Value(string name)
        {
            string value;
            return _fields.TryGetValue(name, out value) ? value : null;
        }

        public int DocumentID
        {
            // The digits after # in the header, e.g. "Oral Health Form #42" gives 42; without a
            // header, as in the web view, int.Parse throws.
            get { return int.Parse(Regex.Match(Html, "class=\"document-header\">[^<]*#(\\d+)").Groups[1].Value); }
        }
    }
}
