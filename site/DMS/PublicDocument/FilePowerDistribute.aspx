<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.FilePowerDistribute" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>权限分配</title>
    <script>
        function picked() { return Ext.val('hidFieldValue') ? Ext.val('hidFieldValue').split(',') : []; }
        function pickFor(win, field, level) {
            Ext.setValue('hidFieldName', field);
            Ext.setValue('hidPowerLevel', level);
            Ext.setValue('hidFieldValue', Ext.val(field + '_value'));
            if (win === 'winUser') {
                document.querySelectorAll('#gpnlUser tr').forEach(function (tr) { if (tr.record) tr.classList.toggle('sel', picked().indexOf(tr.recordId) >= 0); });
                Ext.setValue('gpnlUser_sel', Ext.selected('gpnlUser').map(function (tr) { return tr.recordId; }).join(','));
            } else {
                markRoles();
            }
            Ext.show(win);
        }
        function roleNodes() { return Array.prototype.slice.call(document.querySelectorAll('#RoleTree li')).filter(function (li) { return li.node.id !== 'ROLEROOT'; }); }
        function markRoles() { document.querySelectorAll('#RoleTree li').forEach(function (li) { li.firstChild.classList.toggle('sel', picked().indexOf(li.node.id) >= 0); }); }
        function toggleRole(node) {
            var ids = picked(), i = ids.indexOf(node.id);
            if (node.id !== 'ROLEROOT') { if (i >= 0) ids.splice(i, 1); else ids.push(node.id); }
            Ext.setValue('hidFieldValue', ids.join(','));
            markRoles();
        }
        function ok(win, ids, names, save) {
            var field = Ext.val('hidFieldName');
            Ext.setValue(field, names.join(','));
            Ext.setValue(field + '_value', ids.join(','));
            Ext.hide(win, true);
            save();
        }
        function okUser() {
            var rows = Ext.selected('gpnlUser');
            ok('winUser', rows.map(function (tr) { return tr.recordId; }), rows.map(function (tr) { return tr.record.USER_NAME; }), App.direct.SaveUserPower);
        }
        function okRole() {
            var nodes = roleNodes().filter(function (li) { return picked().indexOf(li.node.id) >= 0; });
            ok('winRole', nodes.map(function (li) { return li.node.id; }), nodes.map(function (li) { return li.node.text; }), App.direct.SaveRolePower);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:Hidden ID="hidFieldName" runat="server" />
        <ext:Hidden ID="hidPowerLevel" runat="server" />
        <ext:Hidden ID="hidDocumentID" runat="server" />
        <ext:Hidden ID="hidFieldValue" runat="server" />
        <ext:Hidden ID="hidFieldText" runat="server" />
        <ext:Panel ID="pnlUserPower" runat="server" Title="用户权限">
            <ext:DropDownField ID="ddfSeeFileNameUser" runat="server" FieldLabel="可见文件标题" Handler="pickFor('winUser', 'ddfSeeFileNameUser', 1);" />
            <ext:DropDownField ID="ddfScanUser" runat="server" FieldLabel="在线查看" Handler="pickFor('winUser', 'ddfScanUser', 2);" />
            <ext:DropDownField ID="ddfDownloadUser" runat="server" FieldLabel="下载文件" Handler="pickFor('winUser', 'ddfDownloadUser', 3);" />
            <ext:DropDownField ID="ddfAdminUser" runat="server" FieldLabel="管理" Handler="pickFor('winUser', 'ddfAdminUser', 30);" />
        </ext:Panel>
        <ext:Panel ID="pnlRolePower" runat="server" Title="角色权限">
            <ext:DropDownField ID="ddfSeeFileNameRole" runat="server" FieldLabel="可见文件标题" Handler="pickFor('winRole', 'ddfSeeFileNameRole', 1);" />
            <ext:DropDownField ID="ddfScanRole" runat="server" FieldLabel="在线查看" Handler="pickFor('winRole', 'ddfScanRole', 2);" />
            <ext:DropDownField ID="ddfDownloadRole" runat="server" FieldLabel="下载文件" Handler="pickFor('winRole', 'ddfDownloadRole', 3);" />
            <ext:DropDownField ID="ddfAdminRole" runat="server" FieldLabel="管理" Handler="pickFor('winRole', 'ddfAdminRole', 30);" />
        </ext:Panel>
        <ext:Window ID="winRole" runat="server" Title="选择角色（点击选中或取消）" Hidden="true">
            <ext:Panel ID="Panel1" runat="server">
                <ext:TreePanel ID="RoleTree" runat="server" ItemClick="toggleRole(node);" />
            </ext:Panel>
            <ext:Button ID="Button1" runat="server" Text="确定" Handler="okRole();" />
            <ext:Button ID="Button2" runat="server" Text="取消" Handler="Ext.hide('winRole', true);" />
        </ext:Window>
        <ext:Window ID="winUser" runat="server" Title="选择用户（点击选中或取消）" Hidden="true">
            <ext:GridPanel ID="gpnlUser" runat="server">
                <ext:Store ID="sreUser" runat="server" IDProperty="USER_ID" />
                <ext:Column DataIndex="USER_ID" Text="用户ID" />
                <ext:Column DataIndex="USER_NAME" Text="用户名" />
                <ext:GridView ID="GridView4" runat="server" />
            </ext:GridPanel>
            <ext:Button ID="Button3" runat="server" Text="确定" Handler="okUser();" />
            <ext:Button ID="Button4" runat="server" Text="取消" Handler="Ext.hide('winUser', true);" />
        </ext:Window>
    </form>
</body>
</html>
