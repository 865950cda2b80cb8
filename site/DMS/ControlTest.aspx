<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.ControlTest" %>
<%@ Register Src="~/DMS/UserControls/wcAttachmentUploader.ascx" TagPrefix="uc" TagName="wcAttachmentUploader" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>附件</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <uc:wcAttachmentUploader ID="wcAttachmentUploader" runat="server" Title="上传附件" Text="上传附件" Type="1" ObjectID="ControlTest" Margin="4" />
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
        <ext:Button ID="btnRefresh" runat="server" Text="刷新" Handler="Ext.reload('sreAttachment');" />
        <ext:Button ID="btnDownLoad" runat="server" Text="下载" OnClick="DownLoad" />
        <ext:Button ID="btnDelete" runat="server" Text="删除" Handler="if (confirm('确定删除所选附件？')) App.direct.DeleteAttachment();" />
    </form>
</body>
</html>
