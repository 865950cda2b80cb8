<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.ArchivesUpload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>上传档案</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="file" name="file" multiple />
        <input type="submit" value="上传" />
    </form>
    <script>document.getElementById('form1').action = 'ArchivesUploadHandler.aspx' + location.search;</script>
</body>
</html>
