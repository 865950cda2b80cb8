/*
 * Drives the public document start page through Site: an admin visit must recreate a deleted
 * DMSROOT root row and show it in the tree, while visitors without a session end at
 * NoPowerAlert.aspx.
 */
using System.Net.Http;
using NUnit.Framework;

namespace DMS.Tests
{
    public class StartTests
    {
        [Test]
        public void AdminFirstVisitCreatesTheRootAndShowsIt()
        {
            // Removing the root first means the checks below pass only if the page visit itself
            // recreates it.
            Site.Exec("delete from dms_public_document where object_id = 'DMSROOT'");
            string html = new Site("ADMIN").Get("DMS/PublicDocument/DocumentDefault.aspx");
            Assert.AreEqual("公共文档", Site.Scalar("select object_name from dms_public_document where object_id = 'DMSROOT' and delete_flag = 1"));
            StringAssert.Contains("Ext.tree('treeNodeTree',[{\"id\":\"DMSROOT\",\"text\":\"公共文档\"", html);
        }

        [Test]
        public void NotSignedInEndsAtNoPowerAlert()
        {
            var site = new Site(null);
            site.Get("DMS/PublicDocument/DocumentDefault.aspx");
            StringAssert.EndsWith("/NoPowerAlert.aspx", site.LandedOn);
            var request = new HttpRequestMessage(HttpMethod.Get, Site.Url + "DMS/PublicDocument/DocumentDefault.aspx");
            // With UseCookies off, this hand-made header is sent as written; a bare UserID cookie
            // must still not count as signed in.
            request.Headers.Add("Cookie", "UserID=ADMIN");
            StringAssert.EndsWith("/NoPowerAlert.aspx", new HttpClient(new HttpClientHandler { UseCookies = false }).SendAsync(request).Result.RequestMessage.RequestUri.AbsolutePath);
        }
    }
}
