<%@ Page Language="C#" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>文档不存在</title></head>
<body><p style="color:red">文档不存在，或已被移动或删除！</p></body></html>
