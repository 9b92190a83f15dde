<%@ WebService Language="C#" Class="DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorService" %>
