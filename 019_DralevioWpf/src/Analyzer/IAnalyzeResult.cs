/*
 * Minimum result of analyzing one file: which URI it was and whether the analysis succeeded.
 */
using System;

namespace Dralevio.Wpf.Analyzer
{
   public interface IAnalyzeResult
   {
      Uri Uri
      { get; }

      bool Success
      { get; }
   }
}
