/*
 * Result reported when a file could not be opened or timed out; it carries only the URI, and
 * Success is always false.
 */
using System;

namespace Dralevio.Wpf.Analyzer
{
   public class FailedAnalyzeResult : IAnalyzeResult
   {
      public FailedAnalyzeResult(Uri uri)
      {
         this.Uri = uri;
      }

      public Uri Uri
      { get; internal set; }

      public bool Success
      {
         get { return false; }
      }
   }
}
