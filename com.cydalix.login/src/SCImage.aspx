<%@ Page Language="C#" Inherits="com.cydalix.login.SCImage" %>
