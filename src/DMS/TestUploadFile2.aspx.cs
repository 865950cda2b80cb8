/*
 * Code-behind for a page whose load handler does no work.
 */
using System;
using System.Web;
using System.Web.UI;

public partial class TestUploadFile2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
 
    }
}
