/*
 * One kind of file analysis, started against a hub and asked about by URI.
 */
using System;

namespace Dralevio.Wpf.Analyzer
{
   public interface IFileAnalyzer
   {
      bool TryAnalyzeAsync(IAnalyzerHub hub, Uri uri);

      bool IsAnalyzing(Uri uri);
      bool IsSupported(Uri uri);
   }
}
