/*
 * Changes a webHttp endpoint's error handling so that every exception becomes a JSON reply. The
 * body carries the exception message and type and, when known, the throwing method and its
 * declaring class. The HTTP status is 400 for argument errors and 500 otherwise, and the first
 * line of the message becomes the status text. k_WcfHost puts this behavior on each HTTP endpoint
 * it builds.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Net;
using System.Runtime.Serialization.Json;

namespace Dralevio.Longinus.Common.WcfHost {
  internal class JsonExceptionWebHttpBehavior : WebHttpBehavior {
    protected override void AddServerErrorHandlers(
      ServiceEndpoint ak_ServiceEndpoint, EndpointDispatcher ak_EndpointDispatcher) {
      // the default webHttp handler is the HttpReplyChannel.HttpReplyChannelErrorHandler
      // which can't be privatized. Clear it out and add a new error handler here...
      ak_EndpointDispatcher.ChannelDispatcher.ErrorHandlers.Clear();
      ak_EndpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new k_ErrorHandler());
    }

    private class k_ErrorHandler : IErrorHandler {
      /// <summary>
      /// Returning true marks the error as handled, so WCF does not abort the session or instance
      /// context for it.
      /// </summary>
      public bool HandleError(Exception ak_Exception) {
        return true;
      }

      public void ProvideFault(
        Exception ak_Exception, MessageVersion ak_MessageVersion, ref Message ak_FaultMessage) {
        var ls_ExceptionInfo = new k_ExceptionInfo {
          Message = ak_Exception.Message,
          SourceClass = ak_Exception.Source,
          Type = ak_Exception.GetType().ToString()
        };

        var lk_TargetSite = ak_Exception.TargetSite;

        if(lk_TargetSite != null) {
          // The declaring type replaces Source, which by default holds the assembly name, so
          // SourceClass names the class whenever a target site exists.
          ls_ExceptionInfo.SourceClass = lk_TargetSite.DeclaringType.ToString();
          ls_ExceptionInfo.SourceMethod = lk_TargetSite.ToString();
        }

        ak_FaultMessage = Message.CreateMessage(
          ak_MessageVersion, "", ls_ExceptionInfo, new DataContractJsonSerializer(typeof(k_ExceptionInfo)));

        var lk_BodyFormatProperty = new WebBodyFormatMessageProperty(WebContentFormat.Json);
        ak_FaultMessage.Properties.Add("WebBodyFormatMessageProperty", lk_BodyFormatProperty);

        // Subclasses such as ArgumentNullException also map to 400.
        var le_HttpStatusCode = (ak_Exception is ArgumentException) ? 
          HttpStatusCode.BadRequest : 
          HttpStatusCode.InternalServerError;

        string ls_StatusDescription = ak_Exception.Message;
        // Only text before the first CR or LF is kept. For example, "Bad id\r\nDetails" gives
        // index 6 and status text "Bad id". A message that starts with a line break (index 0), or
        // has none, is used whole.
        int li_LineEnd = ak_Exception.Message.IndexOfAny(new char[]{ '\r', '\n' });

        // Only the first line
        if(li_LineEnd > 0) {
          ls_StatusDescription = ls_StatusDescription.Substring(0, li_LineEnd);
        }

        var lk_ResponseProperty =
          new HttpResponseMessageProperty {
            StatusCode = le_HttpStatusCode,
            StatusDescription = ls_StatusDescription
          };
        ak_FaultMessage.Properties.Add(
          HttpResponseMessageProperty.Name, lk_ResponseProperty);
      }
    }
  }
}
