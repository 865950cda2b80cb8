<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.DocumentDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>公共文档</title>
    <script>
        var selected = null;
        function folder() { return Ext.val('hidParentTreeId'); }
        function openFolder(id) { Ext.setValue('hidParentTreeId', id); selected = null; App.direct.InitView(id); }
        function select(record) { selected = record; App.direct.CheckChildButtons(record.OBJECT_ID, record.OBJECT_TYPE); }
        function openPage(page, key, id) { window.open(page + '?' + key + '=' + encodeURIComponent(id)); }
        function openSelected(folderPage, filePage) { openPage(selected.OBJECT_TYPE == '0' ? folderPage : filePage, 'DocumentID', selected.OBJECT_ID); }
        function upLevel() {
            document.querySelectorAll('#treeNodeTree li').forEach(function (li) {
                var parent = li.parentNode.parentNode;
                if (li.node.id === folder() && parent.node) openFolder(parent.node.id);
            });
        }
        function refreshTree() {
            App.direct.RefreshTree({ success: function (json) { Ext.tree('treeNodeTree', JSON.parse(json)); if (folder()) openFolder(folder()); } });
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:Hidden ID="hidParentTreeId" runat="server" />
        <ext:Panel ID="panelTree" runat="server" Title="文件夹">
            <ext:TreePanel ID="treeNodeTree" runat="server" ItemClick="openFolder(node.id);" />
        </ext:Panel>
        <ext:Panel ID="Panel1" runat="server" Title="文档">
            <ext:Button ID="btnUpLevel" runat="server" Text="上一级" Handler="upLevel();" />
            <ext:Button ID="btnViewInformation" runat="server" Text="查看信息" Hidden="true" Handler="openSelected('FolderInfoView.aspx', 'FileInfoView.aspx');" />
            <ext:Button ID="btnEditInformation" runat="server" Text="编辑信息" Hidden="true" Handler="openSelected('FolderInfoEdit.aspx', 'FileInfoEdit.aspx');" />
            <ext:Button ID="btnAddFolder" runat="server" Text="新建文件夹" Hidden="true" Handler="openPage('FolderAdd.aspx', 'ParentFolderID', folder());" />
            <ext:Button ID="btnUploadFile" runat="server" Text="上传文件" Hidden="true" Handler="openPage('FileUpload.aspx', 'ParentFolderID', folder());" />
            <ext:Button ID="btnDownload" runat="server" Text="下载" Hidden="true" Handler="openPage('FileDownloadWithPowerHandler.ashx', 'DocumentID', selected.OBJECT_ID);" />
            <ext:Button ID="btnDelete" runat="server" Text="删除" Hidden="true" Handler="if (confirm('确定删除所选文档？')) App.direct.DeleteDocument(selected.OBJECT_ID);" />
            <ext:Button ID="btnCopy" runat="server" Text="复制" Hidden="true" Handler="openPage('DocumentCopy.aspx', 'DocumentID', selected.OBJECT_ID);" />
            <ext:Button ID="btnMove" runat="server" Text="移动" Hidden="true" Handler="openPage('DocumentMove.aspx', 'DocumentID', selected.OBJECT_ID);" />
            <ext:Button ID="btnPowerDistribute" runat="server" Text="权限分配" Hidden="true" Handler="openPage('FilePowerDistribute.aspx', 'DocumentID', selected.OBJECT_ID);" />
            <a href="DocumentQuery.aspx" target="_blank">查询</a> <a href="DocumentRecycle.aspx" target="_blank">回收站</a>
            <ext:Store ID="Store1" runat="server" IDProperty="OBJECT_ID" />
            <ext:DataView ID="DocumentView" runat="server" StoreID="Store1" Tpl="{OBJECT_NAME}" ItemClick="select(record);" ItemDblClick="if (record.OBJECT_TYPE == '0') openFolder(record.OBJECT_ID);" />
        </ext:Panel>
    </form>
</body>
</html>
