<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.AttachmentUploadTest" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>附件上传测试</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:GridPanel ID="gpnlAttachment" runat="server" Title="附件">
            <ext:Store ID="sreAttachment" runat="server" IDProperty="FILE_ID" OnReadData="BindAttachment">
                <ext:DataSorter ID="SEQ_NO" runat="server" />
            </ext:Store>
            <ext:Column DataIndex="FILE_NAME" Text="文件名" />
            <ext:Column DataIndex="UPLOAD_USER" Text="上传人" />
            <ext:Column DataIndex="UPLOAD_DATE" Text="上传时间" />
            <ext:GridView ID="GridView1" runat="server" />
            <ext:PagingToolbar ID="PagingToolBar1" runat="server" />
        </ext:GridPanel>
        <ext:Button ID="btnUpload" runat="server" Text="上传附件" Handler="Ext.show('winFileUpload');" />
        <ext:Button ID="btnRefresh" runat="server" Text="刷新" Handler="Ext.reload('sreAttachment');" />
        <ext:Button ID="Button1" runat="server" Text="下载" OnClick="DownLoad" />
        <ext:Window ID="winFileUpload" runat="server" Title="上传附件" Hidden="true">
            <ext:GridPanel ID="UploadGrid" runat="server" />
            <ext:MultiUpload ID="MultiUpload1" runat="server" OnFileUpload="MultiUpload1_FileUpload" />
        </ext:Window>
    </form>
</body>
</html>
