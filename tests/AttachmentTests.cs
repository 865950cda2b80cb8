/*
 * NUnit tests that drive the site through Site as a signed-in or anonymous user. They check both
 * the database rows and the files written under the file root. Uploads are given as "field=file
 * name=content" strings. Each test makes fresh user and object IDs so that rows left by other
 * tests do not match its queries. Saved turns matching attachment rows into "name=content" pairs
 * by reading each saved file back from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace DMS.Tests
{
    public class AttachmentTests
    {
        /// <summary>
        /// The saved files live in the folder that holds Site.Files; stored paths are relative to
        /// it.
        /// </summary>
        private static readonly string FilesRoot = Path.GetDirectoryName(Site.Files);
        /// <summary>
        /// AttachmentUploadTest.aspx saves under this root rather than FilesRoot.
        /// </summary>
        private const string TestRoot = "/var/lib/dms/DMS/AllFiles/Attachments";
        private static readonly string[] TwoFiles = { "f=a.txt=alpha", "g=b.pdf=beta" };

        /// <summary>"name=content of the saved file" for each attachment row that matches.</summary>
        private static string[] Saved(string root, string where, string arg)
        {
            // Each row becomes "name|path/id", ordered by file name. For example,
            // "a.txt|DMS/Attachments/7/x/abc" reads FilesRoot/DMS/Attachments/7/x/abc.txt. The
            // where text is spliced in, while arg is bound as @p0.
            string rows = (string)Site.Scalar("select string_agg(file_name || '|' || file_path || '/' || file_id, ',' order by file_name) from dms_attachment where " + where, arg);
            // No rows gives a null aggregate, which becomes an empty array.
            return (rows ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('|'))
                .Select(p => p[0] + "=" + File.ReadAllText(Path.Combine(root, p[1] + Path.GetExtension(p[0])))).ToArray();
        }

        private static string[] Saved(string objectID)
        {
            return Saved(FilesRoot, "object_id = @p0", objectID);
        }

        private static string IDOf(string objectID, string name)
        {
            return (string)Site.Scalar("select file_id from dms_attachment where object_id = @p0 and file_name = @p1", objectID, name);
        }

        [Test]
        public void AttachmentUploadPostsEachFileToTheHandler()
        {
            string user = Site.NewUser(), obj = Site.NewID("O");
            var site = new Site(user);
            string query = "?type=7&objectId=" + obj;
            // The upload page must be a multipart form that posts to the handler with the same
            // query string.
            StringAssert.Contains("enctype=\"multipart/form-data\"", site.Get("DMS/AttachmentUpload.aspx" + query));
            StringAssert.Contains("'AttachmentUploadHandler.aspx' + location.search", site.Get("DMS/AttachmentUpload.aspx" + query));
            // Posting straight to the handler, with type 7 in the query, stands for the browser's
            // upload.
            site.Post("DMS/AttachmentUploadHandler.aspx" + query, null, TwoFiles);
            CollectionAssert.AreEqual(new[] { "a.txt=alpha", "b.pdf=beta" }, Saved(obj));
            // The distinct aggregate is a single "user 7" only if every row has this uploader and
            // object type 7.
            Assert.AreEqual(user + " 7", Site.Scalar("select string_agg(distinct upload_user || ' ' || object_type, ',') from dms_attachment where object_id = @p0", obj));
            // The type number appears as a folder under DMS/Attachments.
            StringAssert.StartsWith("DMS/Attachments/7/", (string)Site.Scalar("select min(file_path) from dms_attachment where object_id = @p0", obj));
        }

        [Test]
        public void UploadHandlerSavesWhatTestUploadFile2Posts()
        {
            string user = Site.NewUser(), obj = Site.NewID("O");
            var site = new Site(user);
            StringAssert.Contains("<form action=\"UploadHandler.ashx\" method=\"post\" enctype=\"multipart/form-data\">", site.Get("DMS/TestUploadFile2.aspx"));
            // Here type and objectId travel as form fields rather than in the query.
            site.Post("DMS/UploadHandler.ashx", new Dictionary<string, string> { { "type", "1" }, { "objectId", obj } }, TwoFiles.Concat(new[] { "h=c.aspx=gamma" }).ToArray());
            CollectionAssert.AreEqual(new[] { "a.txt=alpha", "b.pdf=beta", "c.aspx=gamma" }, Saved(obj));
            Assert.AreEqual(user, Site.Scalar("select string_agg(distinct upload_user, ',') from dms_attachment where object_id = @p0", obj));
            // Requesting the saved .aspx copy under Files/ must answer 403 Forbidden.
            site.Get("Files/" + Site.Scalar("select file_path || '/' || file_id || '.aspx' from dms_attachment where object_id = @p0 and file_name = 'c.aspx'", obj));
            Assert.AreEqual(System.Net.HttpStatusCode.Forbidden, site.Response.StatusCode);
        }

        [Test]
        public void ControlTestListsDownloadsAndDeletesTheControlsAttachments()
        {
            const string Page = "DMS/ControlTest.aspx";
            var site = new Site(Site.NewUser());
            string html = site.Get(Page);
            // The uploader control on this page carries the fixed object ID ControlTest.
            StringAssert.Contains("name=\"wcAttachmentUploader$hidObjectID\" value=\"ControlTest\"", html);
            StringAssert.Contains("onclick=\"openAttachmentUpload(this);\">上传附件</button>", html);
            StringAssert.Contains("'/DMS/AttachmentUpload.aspx?type='", html);

            string obj = Site.NewID("O");
            site.Post("DMS/AttachmentUploadHandler.aspx?type=1&objectId=" + obj, null, TwoFiles);
            string a = IDOf(obj, "a.txt"), b = IDOf(obj, "b.pdf");
            // Builds the posted form: the uploader's hidden object ID and type, plus
            // gpnlAttachment$sel holding comma-separated selected file IDs.
            Func<string, Dictionary<string, string>> form = sel => new Dictionary<string, string>
            {
                { "wcAttachmentUploader$hidObjectID", obj }, { "wcAttachmentUploader$hidType", "1" }, { "gpnlAttachment$sel", sel }
            };
            // The store's direct event returns script that carries the rows as JSON with their
            // FILE_ID values.
            string list = (string)site.Event(Page, "sreAttachment", form(""))["script"];
            StringAssert.Contains("\"FILE_ID\":\"" + a + "\"", list);
            StringAssert.Contains("\"FILE_ID\":\"" + b + "\"", list);

            var click = form(b);
            // __ext_click names the button by UniqueID; a plain post with it raises that button's
            // click.
            click["__ext_click"] = "btnDownLoad";
            // One selected ID downloads that file's own content.
            Assert.AreEqual("beta", site.Post(Page, click));
            click["gpnlAttachment$sel"] = a + "," + b;
            // Two selected IDs give a zip instead.
            string zip = site.Post(Page, click);
            Assert.AreEqual("application/zip", site.Response.Content.Headers.ContentType.MediaType);
            // "PK" is the zip signature. Entry names are stored as plain text in the archive, so
            // they show up in the body.
            StringAssert.StartsWith("PK", zip);
            StringAssert.Contains("a.txt", zip);
            StringAssert.Contains("b.pdf", zip);

            // The folder is read before deleting, because the row is gone afterwards.
            string dir = Path.Combine(FilesRoot, (string)Site.Scalar("select file_path from dms_attachment where file_id = @p0", a));
            // DeleteAttachment takes no arguments and reads the selection from the form. It must
            // reset the store to an empty list.
            StringAssert.Contains("Ext.store('sreAttachment',[])", (string)site.Direct(Page, "DeleteAttachment", new object[0], form(a + "," + b))["script"]);
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_attachment where object_id = @p0", obj));
            Assert.IsFalse(File.Exists(Path.Combine(dir, a + ".txt")) || File.Exists(Path.Combine(dir, b + ".pdf")));
        }

        [Test]
        public void WebUploaderCarriesObjectTest1234()
        {
            string html = new Site(Site.NewUser()).Get("DMS/WebUploader.aspx");
            StringAssert.Contains("name=\"wucAttachmentUploaderExtend$hidObjectID\" value=\"TEST1234\"", html);
            StringAssert.Contains("id=\"wucAttachmentUploaderExtend_btnFileUpload\"", html);
        }

        [Test]
        public void AttachmentUploadTestSavesNotifiesListsOnceAndDownloads()
        {
            const string Page = "DMS/AttachmentUploadTest.aspx";
            var site = new Site(Site.NewUser());
            string name = Site.NewID("N");
            // Both files are posted under the field MultiUpload1 in one direct event; the returned
            // script carries one success notice per file.
            string notes = (string)site.Event(Page, "MultiUpload1", null, null, "MultiUpload1=" + name + "a.txt=alpha", "MultiUpload1=" + name + "b.pdf=beta")["script"];
            StringAssert.Contains("文件上传成功。文件名： " + name + "a.txt", notes);
            StringAssert.Contains("文件上传成功。文件名： " + name + "b.pdf", notes);
            // This page saves with object ID 'test' and type 1. The fresh name prefix picks out
            // only this run's files.
            CollectionAssert.AreEqual(new[] { name + "a.txt=alpha", name + "b.pdf=beta" }, Saved(TestRoot, "object_id = 'test' and object_type = 1 and file_name like @p0", name + "%"));

            string list = (string)site.Event(Page, "sreAttachment", null)["script"];
            // Splitting on the name and subtracting one counts its occurrences, so exactly 2 means
            // each file is listed once.
            Assert.AreEqual(2, list.Split(new[] { name }, StringSplitOptions.None).Length - 1);
            string b = IDOf("test", name + "b.pdf");
            // Button1 with one selected ID downloads that file.
            Assert.AreEqual("beta", site.Post(Page, new Dictionary<string, string> { { "__ext_click", "Button1" }, { "gpnlAttachment$sel", b } }));
        }

        [Test]
        public void ArchivesTermLeadsToTheUploadThatSavesOneRowAndItsFile()
        {
            string user = Site.NewUser(), material = Site.NewID("M");
            var site = new Site(user);
            StringAssert.Contains("name=\"hidObjectID\" value=\"" + material + "\"", site.Get("DMS/ArchivesTerm.aspx?objectId=" + material));
            // The query carries version, default flag and type ID into the archive upload.
            string query = "?objectId=" + material + "&version=V2&isDefault=1&typeid=2";
            StringAssert.Contains("'ArchivesUploadHandler.aspx' + location.search", site.Get("DMS/ArchivesUpload.aspx" + query));
            site.Post("DMS/ArchivesUploadHandler.aspx" + query, null, "f=plan.dwg=drawing");
            // A single aggregated string means exactly one wis_productfile row was written for
            // this material.
            Assert.AreEqual("V2 1 2 " + user, Site.Scalar("select string_agg(version || ' ' || isdefault || ' ' || typeid || ' ' || update_userid, ',') from wis_productfile where material_id = @p0", material));
            string file = (string)Site.Scalar("select path || '/' || pf_id from wis_productfile where material_id = @p0", material);
            // The archive file is saved as path/pf_id with no extension.
            Assert.AreEqual("drawing", File.ReadAllText(Path.Combine(FilesRoot, file)));
        }

        [Test]
        public void UserControlsUploadHandlerAnswersHelloWorld()
        {
            // An anonymous GET is enough; this handler needs no sign-in.
            Assert.AreEqual("Hello World", new Site(null).Get("DMS/UserControls/UploadHandler.ashx"));
        }

        [Test]
        public void HandlersSaveNothingWithoutAFileOrSignInOrType()
        {
            var site = new Site(Site.NewUser());
            string obj = Site.NewID("O");
            // Covers no file at all and one empty file; none of the three handlers may save
            // anything for either.
            foreach (string[] files in new[] { new string[0], new[] { "f=empty.txt=" } })
            {
                site.Post("DMS/AttachmentUploadHandler.aspx?type=1&objectId=" + obj, null, files);
                site.Post("DMS/UploadHandler.ashx?type=1&objectId=" + obj, null, files);
                site.Post("DMS/ArchivesUploadHandler.aspx?objectId=" + obj + "&version=V&isDefault=0&typeid=1", null, files);
            }
            var anonymous = new Site(null);
            anonymous.Post("DMS/AttachmentUploadHandler.aspx?type=1&objectId=" + obj, null, TwoFiles);
            // The .aspx handler sends an anonymous user to NoPowerAlert.aspx.
            StringAssert.EndsWith("/NoPowerAlert.aspx", anonymous.LandedOn);
            anonymous.Post("DMS/UploadHandler.ashx?objectId=" + obj, null, TwoFiles);
            // The .ashx handler, with no sign-in and no type, answers 500.
            Assert.AreEqual(System.Net.HttpStatusCode.InternalServerError, anonymous.Response.StatusCode);
            // Nothing was saved in either table for this ID by any of the posts above.
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_attachment where object_id = @p0", obj));
            Assert.AreEqual(0L, Site.Scalar("select count(*) from wis_productfile where material_id = @p0", obj));
        }
    }
}
