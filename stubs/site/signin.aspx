<%@ Page Language="C#" %>
<%-- Example host site: the host's sign-in page, where the form sends a visitor who is not signed in. --%>
<!DOCTYPE html>
<html><head><title>Sign in</title></head>
<body><h1>Sign in</h1><p>Open a form with <code>?AuthToken=...</code> to be signed in.</p></body></html>
