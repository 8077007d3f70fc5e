/*
 * Test helpers that drive the system from outside. Hosts runs parameterized SQL against the
 * "scoreboard" connection string, clears the tables and the mailbox, ages stored heartbeats, and
 * reads delivered mail and event log files under /tmp/scoreboard. Page fetches pages from the site
 * on port 8080 and replays ASP.NET postbacks by resending the page's hidden fields with a new
 * event target, argument and filled inputs. Test parallelization is turned off for the assembly,
 * so tests that touch the shared database, mailbox and log folder run one at a time.
 */
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Scoreboard.BusinessRules;
using Scoreboard.DataObjects;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Scoreboard.SystemMonitor.Tests
{
    /// <summary>
    /// The hosts that tests/run.sh starts: the database behind the TDS stand-in, the SMTP server's
    /// Maildir and the event log folder.
    /// </summary>
    static class Hosts
    {
        const string Run = "/tmp/scoreboard";

        public static void Sql(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["scoreboard"].ConnectionString))
            {
                var cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Empties the tables and the mailbox.</summary>
        public static void Reset()
        {
            Sql("DELETE FROM tblSystemStatusSubscriptions; DELETE FROM tblSystemUsers; DELETE FROM tblClientActivities");
            foreach (string mail in Directory.GetFiles(Run + "/maildir/new"))
            {
                File.Delete(mail);
            }
        }

        /// <summary>Stores a heartbeat through ClientActivities and makes it the given minutes old.</summary>
        public static void Heartbeat(string host, string client, int minutesAgo)
        {
            ClientActivities.WriteClientActivity(new EndpointActivity { HostAddress = host, ClientAddress = client });
            // The row just written is aged by subtracting minutesAgo minutes from LastActivity,
            // matched on host and client; 15 makes it 15 minutes older.
            Sql("UPDATE tblClientActivities SET LastActivity = LastActivity - @p0 * interval '1 minute' " +
                "WHERE HostAddress = @p1 AND ClientAddress = @p2", minutesAgo, host, client);
        }

        public static string[] Mails()
        {
            // One element per file in maildir/new, holding that message's full text; empty when
            // nothing was delivered.
            return Directory.GetFiles(Run + "/maildir/new").Select(File.ReadAllText).ToArray();
        }

        public static string EventLog()
        {
            // Joins every .log file under the event log folder, subfolders included, into one
            // string.
            return string.Concat(Directory.GetFiles(Run + "/eventlog", "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
        }
    }

    /// <summary>
    /// A page of the running web site, as a browser sees it: its form is posted back with its
    /// hidden fields, as a click on a postback link does.
    /// </summary>
    class Page
    {
        public string Url;
        public string Html;

        public static Page Open(string path)
        {
            return Send("http://127.0.0.1:8080/" + path, null);
        }

        /// <summary>Clicks the postback link with this text, filling the inputs named by title or id.</summary>
        public Page Click(string link, params string[] inputs)
        {
            // Finds the __doPostBack call whose anchor text is exactly link, with quotes
            // HTML-encoded as &#39;. Group 1 is the event target and group 2 the argument. The
            // link text is not escaped, so its regex characters act as pattern syntax.
            Match m = Regex.Match(Html, @"__doPostBack\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\)"">" + link + "<");
            return Post(m.Groups[1].Value, m.Groups[2].Value, inputs);
        }

        public Page Post(string target, string argument, params string[] inputs)
        {
            // Each hidden input becomes a field whose value is HTML-decoded here and URL-encoded
            // again on send. The pattern needs the attributes in the order type, name, id, value.
            var fields = Regex.Matches(Html, @"<input type=""hidden"" name=""([^""]+)"" id=""[^""]+"" value=""([^""]*)""")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            fields["__EVENTTARGET"] = target;
            fields["__EVENTARGUMENT"] = argument;
            // inputs alternate name and value, so ("Email", "x") fills one field.
            for (int i = 0; i < inputs.Length; i += 2)
            {
                string key = Regex.Escape(inputs[i]);
                // The field is either an input whose title equals the key or one whose name ends
                // in $key. Whichever group matched gives the name, and a key matching neither
                // makes First throw.
                fields[Regex.Match(Html, @"name=""([^""]+)""[^>]*title=""" + key + @"""|name=""([^""]+\$" + key + @")""").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value] = inputs[i + 1];
            }
            string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            // Posts back to the page's own final URL, as a browser form does.
            return Send(Url, body);
        }

        static Page Send(string url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 120000;
            // A null body means a plain GET, while any body is sent as a urlencoded POST.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(body);
                }
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // ResponseUri reflects any redirect that was followed, so the next Post goes to
                // the page actually shown.
                return new Page { Url = response.ResponseUri.ToString(), Html = reader.ReadToEnd() };
            }
        }
    }
}
