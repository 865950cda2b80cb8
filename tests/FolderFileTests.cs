/*
 * Covers adding and editing folders; uploading, viewing, editing and downloading files; and the
 * power checks and alerts around them. NewFolder and NewFile insert rows with fixed remark, topic
 * and a1 values and then grant powers from a flat user, level list, so page output can be checked
 * against known text. NewFile can also skip writing the bytes. F builds posted field dictionaries
 * from flat name, value pairs, and PowersOf reads back the power rows of a named child to check
 * inheritance. Saves are fired as Ext events through Site and checked in the database, the log
 * table and the file store.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using NUnit.Framework;

namespace DMS.Tests
{
    /// <summary>Jobs 2-8: folders and files.</summary>
    public class FolderFileTests
    {
        private const string Dir = "DMS/PublicDocument/";

        /// <summary>
        /// Runs once before all tests of this fixture, not before each one.
        /// </summary>
        [OneTimeSetUp]
        public void Root()
        {
            new Site("ADMIN").Get(Dir + "DocumentDefault.aspx");
        }

        /// <summary>A folder under the root with powers given as user, level, user, level…</summary>
        private static string NewFolder(string creator, params object[] grants)
        {
            // The folder's name is '夹' plus its id and its remark is fixed; the view, edit and log
            // checks rely on both.
            string id = Site.NewID("F");
            Site.Exec("insert into dms_public_document (object_id, object_name, parent_object_id, object_type, remark, delete_flag, create_user, create_date)"
                + " values (@p0, @p1, 'DMSROOT', 0, '夹备注', 1, @p2, now())", id, "夹" + id, creator);
            Grant(id, grants);
            return id;
        }

        /// <summary>A file with its text on disk (unless null), powers as in NewFolder.</summary>
        private static string NewFile(string folder, string text, params object[] grants)
        {
            // The file is named by its id plus '.txt' and has fixed topic and a1 values that the
            // view and edit pages must show.
            string id = Site.NewID("D");
            Site.Exec("insert into dms_public_document (object_id, object_name, parent_object_id, object_type, topic_name, last_name, delete_flag, create_user, create_date, a1)"
                + " values (@p0, @p1, @p2, 1, '主题一', '.txt', 1, 'ADMIN', now(), 'A1值')", id, id + ".txt", folder);
            Grant(id, grants);
            // A null text leaves the row without bytes on disk, which the missing-file alert test
            // uses.
            if (text != null)
            {
                string dir = Path.Combine(Site.Files, "PublicDocuments/DMSROOT", folder);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, id + ".txt"), text);
            }
            return id;
        }

        /// <summary>
        /// Reads pairs two at a time: F("a", "1", "b", "2") gives a=1 and b=2. An odd count throws
        /// on the last name, and a repeated name keeps its last value.
        /// </summary>
        private static Dictionary<string, string> F(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                fields[pairs[i]] = pairs[i + 1];
            }
            return fields;
        }

        /// <summary>
        /// Pairs like F does. Each user must be a string and each level an int, or the cast throws;
        /// an empty list grants nothing.
        /// </summary>
        private static void Grant(string id, object[] grants)
        {
            for (int i = 0; i < grants.Length; i += 2)
            {
                Site.Grant(id, (string)grants[i], (int)grants[i + 1]);
            }
        }

        /// <summary>The powers of the child of that name, as user:level.</summary>
        private static string[] PowersOf(string parent, string name)
        {
            // Joins every power row of the named child as user:level, for example
            // 'U1a2b3c4d:30,U5e6f7a8b:3'. If the child has no power rows, string_agg gives null
            // and Split throws.
            return ((string)Site.Scalar("select string_agg(p.user_id || ':' || p.power_level, ',') from dms_power p join dms_public_document d on d.object_id = p.object_id"
                + " where d.parent_object_id = @p0 and d.object_name = @p1", parent, name)).Split(',');
        }

        [Test]
        public void AddFolderSavesItUnderTheParent()
        {
            string user = Site.NewUser("DOCADMIN");
            // ADMIN creates the parent, so only the level-30 grant lets the DOCADMIN user add
            // under it; the form must carry the parent id back as a field value.
            string parent = NewFolder("ADMIN", user, 30);
            var site = new Site(user);
            StringAssert.Contains("value=\"" + parent + "\"", site.Get(Dir + "FolderAdd.aspx?ParentFolderID=" + parent));
            var answer = site.Event(Dir + "FolderAdd.aspx", "btnSave", F("hidParentID", parent, "tfdObjectName", "新夹", "tfdRemark", "新备注", "cbxIsInherit", "true"));
            StringAssert.Contains("添加成功", (string)answer["script"]);
            Assert.AreEqual("新备注", Site.Scalar("select remark from dms_public_document where parent_object_id = @p0 and object_name = '新夹' and object_type = 0", parent));
        }

        [Test]
        public void AddFolderRefusesAnEmptyNameInThePageBeforeSaving()
        {
            // Decoding first lets the regex match the raw onclick script. The save event must be
            // guarded by a check that returns when the trimmed name is empty.
            string html = WebUtility.HtmlDecode(new Site("ADMIN").Get(Dir + "FolderAdd.aspx?ParentFolderID=DMSROOT"));
            StringAssert.IsMatch(@"id=""btnSave""[^>]*onclick=""if \(!Ext\.val\('tfdObjectName'\)\.trim\(\)\) \{[^}]*return; \};Ext\.event\('btnSave'", html);
        }

        [Test]
        public void FolderInfoViewShowsNameRemarkAndCreatorName()
        {
            string user = Site.NewUser();
            // The viewing user is also the folder's creator, so the page must show that user's
            // name, '用户' plus the id.
            string folder = NewFolder(user, user, 1);
            string html = new Site(user).Get(Dir + "FolderInfoView.aspx?DocumentID=" + folder);
            StringAssert.Contains("夹" + folder, html);
            StringAssert.Contains("夹备注", html);
            StringAssert.Contains("用户" + user, html);
        }

        [Test]
        public void FolderInfoEditRenamesAndWritesTheLog()
        {
            string user = Site.NewUser("DOCADMIN");
            string folder = NewFolder("ADMIN", user, 30);
            var site = new Site(user);
            StringAssert.Contains("value=\"夹" + folder + "\"", site.Get(Dir + "FolderInfoEdit.aspx?DocumentID=" + folder));
            // hdnDocumentID, not hidDocumentID as on the copy and move pages, names the folder
            // being edited.
            site.Event(Dir + "FolderInfoEdit.aspx", "btnSave", F("hdnDocumentID", folder, "tfdObjectName", "改名", "tfdRemark", "改备注"));
            Assert.AreEqual(1L, Site.Scalar("select count(*) from dms_public_document where object_id = @p0 and object_name = '改名' and remark = '改备注' and modify_user = @p1", folder, user));
            // The log line is the public-document path ending in the folder's old name '夹'+id, not
            // the new name '改名'.
            Assert.AreEqual(1L, Site.Scalar("select count(*) from sys_operation_log where user_id = @p0 and content = @p1", user, "修改：公共文档/夹" + folder));
        }

        [Test]
        public void UploadSavesSeveralFilesWithTheirFieldsAndBytes()
        {
            string user = Site.NewUser();
            string folder = NewFolder("ADMIN", user, 30);
            var site = new Site(user);
            StringAssert.Contains("MultiUpload1", site.Get(Dir + "FileUpload.aspx?ParentFolderID=" + folder));
            // Posts two files at once, each spec as field=name=text. The other form fields must be
            // saved on every resulting row.
            site.Event(Dir + "FileUpload.aspx", "MultiUpload1", F("hidParentID", folder, "tfdTopicName", "主题", "taSummary", "摘要", "tfdRemark", "备注", "A1", "a1", "C7", "c7", "cbxIsInherit", "true"),
                null, "MultiUpload1=one.txt=第一个", "MultiUpload1=two.md=第二个文件");
            foreach (var file in new[] { new[] { "one.txt", ".txt", "第一个" }, new[] { "two.md", ".md", "第二个文件" } })
            {
                // Each row must carry the extension with its dot in last_name, and its bytes are
                // stored as the row id plus that extension, for example <id>.md for two.md.
                string id = (string)Site.Scalar("select object_id from dms_public_document where parent_object_id = @p0 and object_name = @p1"
                    + " and topic_name = '主题' and summary = '摘要' and remark = '备注' and a1 = 'a1' and c7 = 'c7' and last_name = @p2 and create_user = @p3", folder, file[0], file[1], user);
                Assert.AreEqual(file[2], File.ReadAllText(Path.Combine(Site.Files, "PublicDocuments/DMSROOT", folder, id + file[1])));
            }
        }

        [Test]
        public void FileInfoViewShowsTheFieldsThePathAndADownloadLink()
        {
            string user = Site.NewUser();
            string folder = NewFolder("ADMIN", user, 1);
            // Level 1 on both the folder and the file is enough to view the details.
            string file = NewFile(folder, "x", user, 1);
            string html = new Site(user).Get(Dir + "FileInfoView.aspx?DocumentID=" + file);
            // The shown path is the folder name followed by the file name, both built from ids by
            // NewFolder and NewFile.
            StringAssert.Contains("公共文档/夹" + folder + "/" + file + ".txt", html);
            StringAssert.Contains("主题一", html);
            StringAssert.Contains("value=\"A1值\"", html);
            StringAssert.Contains("href=\"FileDownloadWithPowerHandler.ashx?DocumentID=" + file + "\"", html);
        }

        [Test]
        public void FileInfoEditSavesTheFieldsAndWritesTheLog()
        {
            string user = Site.NewUser();
            string folder = NewFolder("ADMIN", user, 30);
            string file = NewFile(folder, "x", user, 30);
            var site = new Site(user);
            StringAssert.Contains("value=\"主题一\"", site.Get(Dir + "FileInfoEdit.aspx?DocumentID=" + file));
            // Only some fields are posted; the row must take the new name, topic and b5 and record
            // the editor in modify_user.
            site.Event(Dir + "FileInfoEdit.aspx", "btnSave", F("hdnDocumentID", file, "tfdObjectName", "新名.txt", "tfdTopicName", "主题二", "B5", "b5"));
            Assert.AreEqual(1L, Site.Scalar("select count(*) from dms_public_document where object_id = @p0 and object_name = '新名.txt' and topic_name = '主题二' and b5 = 'b5' and modify_user = @p1", file, user));
            // As with folders, the log path uses the file's name from before the rename.
            Assert.AreEqual(1L, Site.Scalar("select count(*) from sys_operation_log where user_id = @p0 and content = @p1", user, "修改：公共文档/夹" + folder + "/" + file + ".txt"));
        }

        [Test]
        public void DownloadSendsTheBytesToAUserWithDownloadPower()
        {
            string user = Site.NewUser();
            // The folder has no grants, so level 3 on the file alone must be enough to download.
            string file = NewFile(NewFolder("ADMIN"), "文件内容", user, 3);
            var site = new Site(user);
            Assert.AreEqual("文件内容", site.Get(Dir + "FileDownloadWithPowerHandler.ashx?DocumentID=" + file));
            // The bytes must be sent as an attachment, as the Content-Disposition header shows.
            StringAssert.Contains("attachment", site.Response.Content.Headers.ContentDisposition.ToString());
        }

        [Test]
        public void BelowTheNeededPowerEndsAtNoPowerAlert()
        {
            string user = Site.NewUser();
            // Level 2 is expected to be below what download needs. After the row is raised to 3,
            // the edit page must still refuse.
            string file = NewFile(NewFolder("ADMIN"), "x", user, 2);
            var site = new Site(user);
            site.Get(Dir + "FileDownloadWithPowerHandler.ashx?DocumentID=" + file);
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
            Site.Exec("update dms_power set power_level = 3 where object_id = @p0", file);
            site.Get(Dir + "FileInfoEdit.aspx?DocumentID=" + file);
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
        }

        [Test]
        public void SavesNeedThePowerOnThePostedFolder()
        {
            string user = Site.NewUser("DOCADMIN");
            // A DOCADMIN user with only level 3 on the folder must be refused all three saves, so
            // the role does not stand in for power on the posted folder.
            string folder = NewFolder("ADMIN", user, 3);
            var site = new Site(user);
            StringAssert.Contains("添加失败", (string)site.Event(Dir + "FolderAdd.aspx", "btnSave", F("hidParentID", folder, "tfdObjectName", "子夹"))["script"]);
            StringAssert.Contains("修改失败", (string)site.Event(Dir + "FolderInfoEdit.aspx", "btnSave", F("hdnDocumentID", folder, "tfdObjectName", "改名"))["script"]);
            StringAssert.Contains("写入权限", (string)site.Event(Dir + "FileUpload.aspx", "MultiUpload1", F("hidParentID", folder), null, "MultiUpload1=a.txt=x")["script"]);
            // The refusals must leave no child and must keep the folder's name.
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_public_document where parent_object_id = @p0", folder));
            Assert.AreEqual("夹" + folder, Site.Scalar("select object_name from dms_public_document where object_id = @p0", folder));
        }

        [Test]
        public void AddedFoldersAndUploadedFilesInheritTheFoldersPowersAndTheCreatorManages()
        {
            string user = Site.NewUser("DOCADMIN"), reader = Site.NewUser();
            // user holds 30 and reader holds 3 on the parent.
            string folder = NewFolder("ADMIN", user, 30, reader, 3);
            var site = new Site(user);
            site.Event(Dir + "FolderAdd.aspx", "btnSave", F("hidParentID", folder, "tfdObjectName", "子夹", "cbxIsInherit", "true"));
            site.Event(Dir + "FileUpload.aspx", "MultiUpload1", F("hidParentID", folder, "cbxIsInherit", "true"), null, "MultiUpload1=a.txt=x", "MultiUpload1=b.txt=y");
            foreach (string name in new[] { "子夹", "a.txt", "b.txt" })
            {
                // AreEquivalent needs exactly these two rows on each child, so the creator's
                // manage level must not add a second row for user.
                CollectionAssert.AreEquivalent(new[] { user + ":30", reader + ":3" }, PowersOf(folder, name), name);
            }
        }

        [Test]
        public void UnknownDocumentOrMissingFileEndsAtNoDocumentAlert()
        {
            string user = Site.NewUser();
            // This file row has no bytes on disk.
            string missing = NewFile(NewFolder("ADMIN"), null, user, 30);
            var site = new Site(user);
            // A row without bytes and an unknown id must both send the download handler to
            // NoDocumentAlert, and so must the info page for an unknown id.
            foreach (string path in new[] { "FileDownloadWithPowerHandler.ashx?DocumentID=" + missing, "FileDownloadWithPowerHandler.ashx?DocumentID=NOSUCH",
                "FileInfoView.aspx?DocumentID=NOSUCH" })
            {
                site.Get(Dir + path);
                StringAssert.EndsWith("/NoDocumentAlert.aspx", site.LandedOn, path);
            }
        }
    }
}
