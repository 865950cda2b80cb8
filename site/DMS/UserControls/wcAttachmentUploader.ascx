<%@ Control Language="C#" AutoEventWireup="true" Inherits="DMS.UserControls.wcAttachmentUploader" %>
<script>
    function openAttachmentUpload(button) {
        var id = button.id.replace(/btnFileUpload$/, '');
        Ext.get(id + 'winFileUpload').getElementsByTagName('iframe')[0].src = '<%= ResolveUrl("~/DMS/AttachmentUpload.aspx") %>?type='
            + encodeURIComponent(Ext.val(id + 'hidType')) + '&objectId=' + encodeURIComponent(Ext.val(id + 'hidObjectID'));
        Ext.show(id + 'winFileUpload');
    }
</script>
<ext:Hidden ID="hidType" runat="server" />
<ext:Hidden ID="hidObjectID" runat="server" />
<ext:Button ID="btnFileUpload" runat="server" Text="上传附件" Handler="openAttachmentUpload(this);" />
<ext:Window ID="winFileUpload" runat="server" Title="上传附件" Hidden="true">
    <iframe style="width:100%;border:0"></iframe>
</ext:Window>
