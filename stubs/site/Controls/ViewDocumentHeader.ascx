<%@ Control Language="C#" Inherits="ViewDocumentHeader" %>
