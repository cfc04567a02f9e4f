/*
 * Host services that file analyzers rely on: a UI collection to place working elements in, the
 * analyzer list, per-URI queries, and a callback for finished results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dralevio.Wpf.Analyzer
{
   public interface IAnalyzerHub
   {
      UIElementCollection SupportingLayoutRoot
      { get; }

      IList<IFileAnalyzer> FileAnalyzers
      { get; }

      bool IsAnalyzing(Uri uri);

      bool IsSupported(Uri uri);

      void AnalyzingFinished(IAnalyzeResult result);
   }
}
