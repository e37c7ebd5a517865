<%@ Page Language="C#" Inherits="com.cydalix.login.CheckUser" %>
