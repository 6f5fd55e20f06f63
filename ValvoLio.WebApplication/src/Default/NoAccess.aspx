<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>ValvoLio</title></head>
<body>
    You have no access to this page.
</body>
</html>
