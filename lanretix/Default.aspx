<%@ Page Language="C#" AutoEventWireup="true" Inherits="lanretix._Default" %>
