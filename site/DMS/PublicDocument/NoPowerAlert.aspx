<%@ Page Language="C#" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>没有权限</title></head>
<body><p style="color:red">您没有访问该文档的权限！</p></body></html>
