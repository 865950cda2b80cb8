/*
 * Gives tests a cookie-keeping HTTP client signed in as one user, plus static helpers that use
 * Npgsql to reach the site's PostgreSQL database. Get and Post record the last response so that
 * Response and LandedOn can be read after the call. Direct and Event wrap Post in the form fields
 * an Ext direct call or event expects and parse the JSON reply. Scalar, Exec, NewUser, Grant and
 * NewID seed and read rows, each call on its own connection, binding @p0, @p1 and so on from the
 * argument list in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Script.Serialization;
using Npgsql;

namespace DMS.Tests
{
    /// <summary>The running site as one signed-in browser sees it, and the site's database.</summary>
    public class Site
    {
        /// <summary>
        /// Each setting can come from an environment variable; otherwise it defaults to a local
        /// site and database.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("DMS_URL") ?? "http://127.0.0.1:8080/";
        public static readonly string Db = Environment.GetEnvironmentVariable("DMS_DB") ?? "Host=127.0.0.1;Database=dms;Username=dms;Password=dms";
        /// <summary>
        /// Without DMS_SITE the site root is taken two levels above the test assembly's folder, and
        /// the file store is its Files/DMS subfolder.
        /// </summary>
        public static readonly string Files = Path.Combine(Environment.GetEnvironmentVariable("DMS_SITE")
            ?? Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../../site"), "Files/DMS");
        /// <summary>
        /// The cookie container keeps the session set at sign-in, so later requests on this
        /// instance act as that user.
        /// </summary>
        private readonly HttpClient client;

        public Site(string userID)
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };
            // A null user skips sign-in and leaves the client anonymous.
            if (userID != null)
            {
                Get("Login.ashx?UserID=" + userID);
            }
        }

        public HttpResponseMessage Response { get; private set; }

        public string Get(string path)
        {
            // Blocks on the task. HttpClientHandler follows redirects by default, so Response
            // holds the final page.
            Response = client.GetAsync(path).Result;
            return Response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The path the last answer came from, after redirects.</summary>
        public string LandedOn
        {
            get { return Response.RequestMessage.RequestUri.AbsolutePath; }
        }

        public string Post(string path, Dictionary<string, string> fields, params string[] files)
        {
            var content = new MultipartFormDataContent();
            // A null field value is sent as an empty string.
            foreach (var field in fields ?? new Dictionary<string, string>())
            {
                content.Add(new StringContent(field.Value ?? ""), field.Key);
            }
            foreach (string file in files)
            {
                // A spec such as 'MultiUpload1=a.txt=x' becomes form field MultiUpload1 with file
                // name a.txt and the UTF-8 bytes of x. A name or text containing '=' is cut at
                // that sign, and fewer than three parts throws.
                string[] parts = file.Split('=');
                content.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(parts[2])), parts[0], parts[1]);
            }
            Response = client.PostAsync(path, content).Result;
            return Response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A direct method, as ext.js posts it; returns result and script.</summary>
        public Dictionary<string, object> Direct(string path, string method, object[] args, Dictionary<string, string> fields = null)
        {
            // Copies the fields so the added keys do not change the caller's dictionary.
            fields = new Dictionary<string, string>(fields ?? new Dictionary<string, string>());
            fields["__ext_method"] = method;
            // Args are sent as a JSON array, so new object[] { file, "1" } becomes ["<id>","1"].
            fields["__ext_args"] = new JavaScriptSerializer().Serialize(args);
            return Answer(Post(path, fields));
        }

        /// <summary>A direct event of a control; files are "field=name=text".</summary>
        public Dictionary<string, object> Event(string path, string control, Dictionary<string, string> fields, object extraParams = null, params string[] files)
        {
            fields = new Dictionary<string, string>(fields ?? new Dictionary<string, string>());
            fields["__ext_event"] = control;
            // With no extra params, an empty object serializes to {}.
            fields["__ext_params"] = new JavaScriptSerializer().Serialize(extraParams ?? new object());
            return Answer(Post(path, fields, files));
        }

        private Dictionary<string, object> Answer(string body)
        {
            // A failed status throws with the body text instead of parsing it.
            Assert(Response.IsSuccessStatusCode, body);
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(body);
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                // Cuts the message to 3000 characters.
                throw new Exception(message.Length > 3000 ? message.Substring(0, 3000) : message);
            }
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var connection = new NpgsqlConnection(Db))
            {
                connection.Open();
                var command = new NpgsqlCommand(sql, connection);
                for (int i = 0; i < args.Length; i++)
                {
                    // Argument i binds to @p{i}, and null becomes DBNull.
                    command.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
                }
                object value = command.ExecuteScalar();
                // A database NULL comes back as null, and a query with no rows also gives null,
                // because ExecuteScalar returns null in that case.
                return value == DBNull.Value ? null : value;
            }
        }

        public static void Exec(string sql, params object[] args)
        {
            // Runs the statement through Scalar and drops any result.
            Scalar(sql, args);
        }

        /// <summary>A user made in the database, in the given roles (SYSADMIN, DOCADMIN or others).</summary>
        public static string NewUser(params string[] roleIDs)
        {
            string userID = NewID("U");
            // The user name is '用户' plus the id, and pages are checked against that name.
            Exec("insert into sys_user (user_id, user_name) values (@p0, @p1)", userID, "用户" + userID);
            foreach (string roleID in roleIDs)
            {
                Exec("insert into sys_user_role (user_id, role_id) values (@p0, @p1)", userID, roleID);
            }
            return userID;
        }

        /// <summary>A power on a document for a user (userType 1) or a role (userType 2).</summary>
        public static void Grant(string objectID, string userID, int level, int userType = 1)
        {
            // user_type defaults to 1 for a user, and seq_no is fixed at 1.
            Exec("insert into dms_power (p_id, object_id, user_id, user_type, power_level, seq_no) values (@p0, @p1, @p2, @p3, @p4, 1)",
                NewID("P"), objectID, userID, userType, level);
        }

        public static string NewID(string prefix)
        {
            // Returns the prefix followed by the first 8 hex digits of a new GUID, so 'D' yields
            // 'D' plus 8 hex characters.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
