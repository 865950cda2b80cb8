/*
 * Drives the public-document browse page as different users through the shared Site helper, and
 * checks what each user sees and may delete. Every test seeds its own folder and file rows with
 * Doc and its power rows with Site.Grant. It then reads back either the page HTML or the script
 * text that direct methods return, matching exact Ext.hide and Ext.store snippets. The delete
 * tests then query the document, power and log tables and the file store directly to confirm what
 * was removed or kept.
 */
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;

namespace DMS.Tests
{
    public class BrowseDeleteTests
    {
        private const string Page = "DMS/PublicDocument/DocumentDefault.aspx";

        /// <summary>
        /// Inserts a live row (delete_flag 1) whose name defaults to its own id, so finding the id
        /// in page output also finds the name. Rows of type 1 get last_name '.txt' and all other
        /// types get null, matching how Doc is called with 0 for folders and 1 for files.
        /// </summary>
        private static string Doc(string parent, int type, string name = null)
        {
            string id = Site.NewID("D");
            Site.Exec("insert into dms_public_document (object_id, object_name, parent_object_id, object_type, last_name, delete_flag, seq_no, create_user)"
                + " values (@p0, @p1, @p2, @p3, @p4, 1, 1, 'ADMIN')", id, name ?? id, parent, type, type == 1 ? ".txt" : null);
            return id;
        }

        /// <summary>
        /// Direct and Event answers are JSON objects; the cast fails if the "script" entry is
        /// missing or is not a string.
        /// </summary>
        private static string Script(Dictionary<string, object> answer)
        {
            return (string)answer["script"];
        }

        /// <summary>
        /// Runs before every test, so each test starts after an ADMIN visit to the default page;
        /// the response is not checked.
        /// </summary>
        [SetUp]
        public void Root()
        {
            new Site("ADMIN").Get(Page);
        }

        [Test]
        public void BrowseShowsAdminEveryFolderAndOthersOnlyTheirs()
        {
            // The user gets level 30 on one folder, level 3 on its file and nothing on the second
            // folder, so the second folder must appear only for ADMIN.
            string open = Doc("DMSROOT", 0), closed = Doc("DMSROOT", 0), file = Doc(open, 1, "报告.txt");
            string user = Site.NewUser();
            Site.Grant(open, user, 30);
            Site.Grant(file, user, 3);

            string adminTree = new Site("ADMIN").Get(Page);
            StringAssert.Contains(open, adminTree);
            StringAssert.Contains(closed, adminTree);

            var site = new Site(user);
            string userTree = site.Get(Page);
            StringAssert.Contains(open, userTree);
            StringAssert.DoesNotContain(closed, userTree);

            // At level 30 and without an administrator role, InitView on the granted folder must
            // list the file with its name and type, show upload and hide add-folder.
            string list = Script(site.Direct(Page, "InitView", new object[] { open }));
            StringAssert.Contains("Ext.store('Store1',[{\"OBJECT_ID\":\"" + file + "\",\"OBJECT_NAME\":\"报告.txt\",\"OBJECT_TYPE\":\"1\"", list);
            StringAssert.Contains("Ext.hide('btnUploadFile',false)", list);
            StringAssert.Contains("Ext.hide('btnAddFolder',true)", list);

            // Level 3 on the file is expected to allow download and viewing details, but not
            // delete.
            string buttons = Script(site.Direct(Page, "CheckChildButtons", new object[] { file, "1" }));
            StringAssert.Contains("Ext.hide('btnDownload',false)", buttons);
            StringAssert.Contains("Ext.hide('btnViewInformation',false)", buttons);
            StringAssert.Contains("Ext.hide('btnDelete',true)", buttons);
        }

        [Test]
        public void ManagingButtonsNeedAnAdministratorRole()
        {
            string folder = Doc("DMSROOT", 0), file = Doc(folder, 1);
            // Both users get level 30 on the folder and the file and differ only in role, so any
            // difference in buttons comes from DOCADMIN.
            string plain = Site.NewUser(), docAdmin = Site.NewUser("DOCADMIN");
            foreach (string user in new[] { plain, docAdmin })
            {
                Site.Grant(folder, user, 30);
                Site.Grant(file, user, 30);
            }

            string plainButtons = Script(new Site(plain).Direct(Page, "CheckChildButtons", new object[] { file, "1" }));
            StringAssert.EndsWith("Ext.hide('btnPowerDistribute',true);\n", plainButtons);
            // Substring throws if the shown-state call is missing. This line therefore also
            // requires the script to show btnPowerDistribute first and hide btnDelete after it,
            // before the final hide at its end.
            StringAssert.Contains("Ext.hide('btnDelete',true);\n", plainButtons.Substring(plainButtons.IndexOf("Ext.hide('btnPowerDistribute',false)")));

            string adminButtons = Script(new Site(docAdmin).Direct(Page, "CheckChildButtons", new object[] { file, "1" }));
            StringAssert.EndsWith("Ext.hide('btnPowerDistribute',false);\n", adminButtons);
            // A DOCADMIN user with no power row on the folder gets an empty list and no upload
            // button, so the role alone grants no access.
            string noPower = Script(new Site(Site.NewUser("DOCADMIN")).Direct(Page, "InitView", new object[] { folder }));
            StringAssert.Contains("Ext.store('Store1',[])", noPower);
            StringAssert.Contains("Ext.hide('btnUploadFile',true)", noPower);
        }

        [Test]
        public void DeleteRemovesAFolderWithItsChildrenRowsPowersAndFiles()
        {
            string folder = Doc("DMSROOT", 0), sub = Doc(folder, 0), file = Doc(sub, 1);
            string user = Site.NewUser("DOCADMIN");
            foreach (string id in new[] { folder, sub, file })
            {
                Site.Grant(id, user, 30);
            }
            // Files sit under Files/PublicDocuments/DMSROOT followed by each ancestor id, so this
            // file lives at .../folder/sub/file.txt. Deleting the top folder must remove that
            // whole tree.
            string dir = Path.Combine(Site.Files, "PublicDocuments/DMSROOT", folder, sub);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, file + ".txt"), "内容");

            // Deleting only the top folder is expected to cascade to sub and file, to their power
            // rows and to the directory, and to write one log row with op_code 103 for this user.
            var answer = new Site(user).Direct(Page, "DeleteDocument", new object[] { folder });

            StringAssert.Contains("删除成功", Script(answer));
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_public_document where object_id in (@p0, @p1, @p2)", folder, sub, file));
            Assert.AreEqual(0L, Site.Scalar("select count(*) from dms_power where object_id in (@p0, @p1, @p2)", folder, sub, file));
            Assert.IsFalse(Directory.Exists(Path.Combine(Site.Files, "PublicDocuments/DMSROOT", folder)));
            Assert.AreEqual(1L, Site.Scalar("select count(*) from sys_operation_log where op_code = 103 and user_id = @p0", user));
        }

        [Test]
        public void DeleteIsRefusedWithoutManagingPowerOnTheDocumentOrAChild()
        {
            // The angle brackets check that the refusal message HTML-encodes the name of the child
            // it reports.
            string folder = Doc("DMSROOT", 0), kept = Doc(folder, 1, "保留<1>.txt");
            string user = Site.NewUser("DOCADMIN");
            Site.Grant(folder, user, 30);
            Site.Grant(kept, user, 3);
            var site = new Site(user);

            // Level 3 on the child blocks deleting its folder even though the user has level 30 on
            // the folder; the message must name that child.
            StringAssert.Contains("保留&lt;1&gt;.txt", Script(site.Direct(Page, "DeleteDocument", new object[] { folder })));
            // Deleting the child itself gives the no-management-power message, and an unknown id
            // gives the moved-or-deleted message.
            StringAssert.Contains("您没有管理权限", Script(site.Direct(Page, "DeleteDocument", new object[] { kept })));
            StringAssert.Contains("文档已被移动或删除", Script(site.Direct(Page, "DeleteDocument", new object[] { "NONE" })));
            // None of the refused calls may remove a row.
            Assert.AreEqual(2L, Site.Scalar("select count(*) from dms_public_document where object_id in (@p0, @p1)", folder, kept));
        }
    }
}
