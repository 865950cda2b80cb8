/*
 * Exercises copy, move, power distribution, filtered query and recycle-bin recovery by seeding
 * rows and disk files directly, then driving the pages as chosen users through Site. NewFile
 * writes each file's bytes as a fixed prefix plus its own id, so a copied or moved file can be
 * matched to its source by content. FilePath mirrors the folder layout the site reads from. Copy
 * and move go through Save, which loads the page before firing its save event, and power changes
 * go through SetPower as ADMIN. Most checks then read the database tables or the file store
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;

namespace DMS.Tests
{
    /// <summary>Copy, move, power distribution, query and recycle bin (jobs 9, 10, 12, 13, 14).</summary>
    public class CopyMovePowerQueryTests
    {
        private const string Pages = "DMS/PublicDocument/";

        /// <summary>
        /// Creates a top-level folder whose name equals its id. The move log check relies on this,
        /// because the logged path uses the folder name.
        /// </summary>
        private static string NewFolder()
        {
            string id = Site.NewID("D");
            Site.Exec("insert into dms_public_document (object_id, object_name, parent_object_id, object_type, seq_no, delete_flag, create_user) values (@p0, @p0, 'DMSROOT', 0, 1, 1, 'ADMIN')", id);
            return id;
        }

        /// <summary>A file row and its bytes on disk where the folder keeps them.</summary>
        private static string NewFile(string folder, string name, string a1 = null, string creator = "ADMIN", int deleteFlag = 1)
        {
            // deleteFlag 1 keeps the row live; the recycle test passes 0 so the row counts as
            // deleted for its creator. The bytes are '内容' plus the id, so each file's content is
            // unique.
            string id = Site.NewID("D");
            Site.Exec("insert into dms_public_document (object_id, object_name, parent_object_id, object_type, last_name, seq_no, delete_flag, create_user, a1) values (@p0, @p1, @p2, 1, '.txt', 1, @p3, @p4, @p5)",
                id, name, folder, deleteFlag, creator, (object)a1 ?? System.DBNull.Value);
            Directory.CreateDirectory(FolderPath(folder));
            File.WriteAllText(FilePath(folder, id), "内容" + id);
            return id;
        }

        /// <summary>
        /// Mirrors where the site keeps a top-level folder's files:
        /// Files/PublicDocuments/DMSROOT/&lt;folder&gt;, with each file named by its id plus
        /// '.txt'.
        /// </summary>
        private static string FolderPath(string folder)
        {
            return Path.Combine(Site.Files, "PublicDocuments/DMSROOT", folder);
        }

        private static string FilePath(string folder, string id)
        {
            return Path.Combine(FolderPath(folder), id + ".txt");
        }

        /// <summary>
        /// Opens the page for the file and requires the target id in its HTML. It then fires
        /// btnSave with the file in hidDocumentID and the target as the targetFolder extra
        /// parameter, and returns the reply script.
        /// </summary>
        private static string Save(string user, string page, string file, string target)
        {
            var site = new Site(user);
            StringAssert.Contains(target, site.Get(Pages + page + "?DocumentID=" + file));
            return (string)site.Event(Pages + page, "btnSave", new Dictionary<string, string> { { "hidDocumentID", file } }, new { targetFolder = target })["script"];
        }

        [Test]
        public void CopyMakesANewRowWithItsOwnFileAndTheTargetsPowers()
        {
            string source = NewFolder(), target = NewFolder(), user = Site.NewUser(), other = Site.NewUser();
            string file = NewFile(source, "复制.txt", "属性");
            // The user manages the file (30) and has 10 on the target, while other has 20 on the
            // target only, so the copy's power rows show which powers come from the target.
            Site.Grant(file, user, 30);
            Site.Grant(target, user, 10);
            Site.Grant(target, other, 20);
            StringAssert.Contains("复制文件成功", Save(user, "DocumentCopy.aspx", file, target));
            // The copy is found by parent, name and a1, so the a1 value must be carried over.
            string copy = (string)Site.Scalar("select object_id from dms_public_document where parent_object_id = @p0 and object_name = '复制.txt' and a1 = '属性'", target);
            Assert.AreNotEqual(file, copy);
            Assert.AreEqual("内容" + file, File.ReadAllText(FilePath(target, copy)));
            Assert.IsTrue(File.Exists(FilePath(source, file)));
            // max is used because the user may hold more than one row on the copy; the highest
            // must be 30, while other's single row must match the target's 20.
            Assert.AreEqual(30m, Site.Scalar("select max(power_level) from dms_power where object_id = @p0 and user_id = @p1", copy, user));
            Assert.AreEqual(20m, Site.Scalar("select power_level from dms_power where object_id = @p0 and user_id = @p1", copy, other));
        }

        [Test]
        public void MoveMovesTheRowAndTheFileAndLogsIt()
        {
            string source = NewFolder(), target = NewFolder(), user = Site.NewUser();
            string file = NewFile(source, "移动.txt", "属性");
            Site.Grant(file, user, 30);
            Site.Grant(target, user, 10);
            StringAssert.Contains("文件移动成功", Save(user, "DocumentMove.aspx", file, target));
            // Move keeps the same object_id and changes only parent_object_id; the file keeps its
            // id-based name in the target directory.
            Assert.AreEqual(target, Site.Scalar("select parent_object_id from dms_public_document where object_id = @p0 and a1 = '属性'", file));
            Assert.IsFalse(File.Exists(FilePath(source, file)));
            Assert.AreEqual("内容" + file, File.ReadAllText(FilePath(target, file)));
            // The logged path is built from the source folder's name, which NewFolder sets to its
            // id, plus the file name.
            Assert.AreEqual(1L, Site.Scalar("select count(*) from sys_operation_log where user_id = @p0 and content = @p1", user, "移动：公共文档/" + source + "/移动.txt"));
        }

        [TestCase("DocumentCopy.aspx")]
        [TestCase("DocumentMove.aspx")]
        public void CopyAndMoveNeedManageOnTheFileAndWriteOnTheTarget(string page)
        {
            // In the first pass the user manages the file but has only 3 on the target, so the
            // write check fails. In the second pass the reader has 10 on the target but only 3 on
            // the file, so the manage check fails.
            string source = NewFolder(), target = NewFolder(), user = Site.NewUser(), reader = Site.NewUser();
            string file = NewFile(source, "拒绝.txt");
            Site.Grant(file, user, 30);
            Site.Grant(file, reader, 3);
            Site.Grant(target, user, 3);
            StringAssert.Contains("您没有目标文件夹的写入权限", Save(user, page, file, target));
            Site.Grant(target, reader, 10);
            var site = new Site(reader);
            StringAssert.Contains("您没有管理权限", (string)site.Event(Pages + page, "btnSave", new Dictionary<string, string> { { "hidDocumentID", file } }, new { targetFolder = target })["script"]);
            // Neither refusal may create a row in the target or remove the source file.
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_public_document where parent_object_id = @p0", target));
            Assert.IsTrue(File.Exists(FilePath(source, file)));
            // Opening the page itself without manage power must redirect to NoPowerAlert.
            site.Get(Pages + page + "?DocumentID=" + file);
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
        }

        /// <summary>
        /// Loads FilePowerDistribute as ADMIN, then saves powers with the file id and level in
        /// hidden fields and the chosen ids in the '&lt;field&gt;$value' field. The reply must
        /// report success (设置成功).
        /// </summary>
        private static void SetPower(string method, string file, int level, string field, string ids)
        {
            var site = new Site("ADMIN");
            site.Get(Pages + "FilePowerDistribute.aspx?DocumentID=" + file);
            string script = (string)site.Direct(Pages + "FilePowerDistribute.aspx", method, new object[0], new Dictionary<string, string>
                { { "hidDocumentID", file }, { "hidPowerLevel", level.ToString() }, { field + "$value", ids } })["script"];
            StringAssert.Contains("设置成功", script);
        }

        [Test]
        public void SavedUserPowersDecideWhoMayDownload()
        {
            // holder gets level 3 directly before any save, and the page must already list holder
            // by user name.
            string folder = NewFolder(), holder = Site.NewUser(), loader = Site.NewUser(), viewer = Site.NewUser();
            string file = NewFile(folder, "权限.txt");
            Site.Grant(file, holder, 3);
            StringAssert.Contains("[用户" + holder + "]", new Site("ADMIN").Get(Pages + "FilePowerDistribute.aspx?DocumentID=" + file));
            // Saves loader at level 3 through ddfDownloadUser and viewer at level 1 through
            // ddfSeeFileNameUser.
            SetPower("SaveUserPower", file, 3, "ddfDownloadUser", loader);
            SetPower("SaveUserPower", file, 1, "ddfSeeFileNameUser", viewer);
            string download = Pages + "FileDownloadWithPowerHandler.ashx?DocumentID=" + file;
            Assert.AreEqual("内容" + file, new Site(loader).Get(download));
            var site = new Site(viewer);
            site.Get(download);
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
            // holder's earlier direct grant of 3 is expected to no longer allow download once user
            // powers have been saved through the page.
            site = new Site(holder);
            site.Get(download);
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
        }

        /// <summary>
        /// Loads the query page, then calls GetResultByFilter with the filters as posted form
        /// fields and returns its script.
        /// </summary>
        private static string Query(string user, Dictionary<string, string> fields)
        {
            var site = new Site(user);
            site.Get(Pages + "DocumentQuery.aspx");
            return (string)site.Direct(Pages + "DocumentQuery.aspx", "GetResultByFilter", new object[0], fields)["script"];
        }

        [Test]
        public void QueryFindsOnlyMatchingFilesTheUserMaySee()
        {
            // token is a fresh prefix, so only this test's files match the name filter; hidden
            // gets no grant at all.
            string folder = NewFolder(), user = Site.NewUser(), token = Site.NewID("Q");
            string seenX = NewFile(folder, token + "甲.txt", "X"), seenY = NewFile(folder, token + "乙.txt", "Y"), hidden = NewFile(folder, token + "丙.txt", "X");
            Site.Grant(seenX, user, 1);
            Site.Grant(seenY, user, 1);
            string script = Query(user, new Dictionary<string, string> { { "tfdFileName", token } });
            StringAssert.Contains(seenX, script);
            StringAssert.Contains(seenY, script);
            StringAssert.DoesNotContain(hidden, script);
            // The extension and A1 filters narrow the result to seenX. hidden also has A1 'X' but
            // stays excluded because the user has no power on it.
            script = Query(user, new Dictionary<string, string> { { "tfdFileName", token }, { "tfdLastName", "txt" }, { "A1", "X" } });
            StringAssert.Contains(seenX, script);
            StringAssert.DoesNotContain(seenY, script);
        }

        [Test]
        public void APowerSetForARoleReachesAUserOfThatRole()
        {
            // The role row must exist before a user can be placed in it. The file gets no user
            // grant, so only the role power can make it visible.
            string role = Site.NewID("R"), folder = NewFolder(), token = Site.NewID("Q");
            Site.Exec("insert into sys_role (role_id, role_name) values (@p0, @p0)", role);
            string user = Site.NewUser(role);
            string file = NewFile(folder, token + ".txt");
            var query = new Dictionary<string, string> { { "tfdFileName", token } };
            StringAssert.DoesNotContain(file, Query(user, query));
            SetPower("SaveRolePower", file, 1, "ddfSeeFileNameRole", role);
            StringAssert.Contains(file, Query(user, query));
        }

        [Test]
        public void RecycleListsTheUsersDeletedDocumentsAndRecoversTheSelected()
        {
            string folder = NewFolder(), user = Site.NewUser();
            // All three rows have delete_flag 0. first and second were created by user and others
            // by ADMIN, so the bin is expected to show only the user's own rows.
            string first = NewFile(folder, "一.txt", null, user, 0), second = NewFile(folder, "二.txt", null, user, 0), others = NewFile(folder, "三.txt", null, "ADMIN", 0);
            var site = new Site(user);
            string html = site.Get(Pages + "DocumentRecycle.aspx");
            StringAssert.Contains(first, html);
            StringAssert.Contains(second, html);
            StringAssert.DoesNotContain(others, html);
            // Recovers the row posted in gpnlDocument$sel; the reply script refreshes the list,
            // which must now hold only second.
            string script = (string)site.Direct(Pages + "DocumentRecycle.aspx", "Recovery", new object[0], new Dictionary<string, string> { { "gpnlDocument$sel", first } })["script"];
            StringAssert.DoesNotContain(first, script);
            StringAssert.Contains(second, script);
            // Recovery sets delete_flag back to 1 for the chosen row only.
            Assert.AreEqual(1m, Site.Scalar("select delete_flag from dms_public_document where object_id = @p0", first));
            Assert.AreEqual(0m, Site.Scalar("select delete_flag from dms_public_document where object_id = @p0", second));
        }
    }
}
