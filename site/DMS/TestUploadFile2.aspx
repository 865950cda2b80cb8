<%@ Page Language="C#" AutoEventWireup="true" Inherits="TestUploadFile2" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>上传测试</title>
</head>
<body>
    <form action="UploadHandler.ashx" method="post" enctype="multipart/form-data">
        <label>类型</label> <input type="text" name="type" value="1" /><br />
        <label>对象ID</label> <input type="text" name="objectId" /><br />
        <input type="file" name="file" multiple />
        <input type="submit" value="上传" />
    </form>
</body>
</html>
