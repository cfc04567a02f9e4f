using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dralevio.Wpf.Analyzer
{
   /// <summary>
   /// The analyzer hub: a tiny window without taskbar presence on the analyzer's thread, whose
   /// layout holds the analyzers' working elements. Files wait in a queue; at most
   /// MaxAnalyzingFiles are analyzed at once, each by the first analyzer that accepts it.
   /// </summary>
   public class HostWindow : Window, IAnalyzerHub
   {
      private readonly Grid layoutRoot = new Grid();
      private readonly List<IFileAnalyzer> fileAnalyzers;
      private readonly Queue<Uri> waitingFiles = new Queue<Uri>();
      private int analyzingFiles;

      public HostWindow(List<IFileAnalyzer> fileAnalyzers)
      {
         this.fileAnalyzers = fileAnalyzers;
         this.MaxAnalyzingFiles = 1;
         this.Width = 1;
         this.Height = 1;
         this.WindowStyle = WindowStyle.None;
         this.ShowInTaskbar = false;
         this.ShowActivated = false;
         this.Content = this.layoutRoot;
      }

      public int MaxAnalyzingFiles
      { get; set; }

      public event Action<IAnalyzeResult> OnAnalyzeFinished;

      public UIElementCollection SupportingLayoutRoot
      {
         get { return this.layoutRoot.Children; }
      }

      public IList<IFileAnalyzer> FileAnalyzers
      {
         get { return this.fileAnalyzers; }
      }

      public void AnalyzeMediaFile(Uri uri)
      {
         this.waitingFiles.Enqueue(uri);
         StartWaitingFiles();
      }

      public bool IsAnalyzing(Uri uri)
      {
         return this.waitingFiles.Contains(uri) || this.fileAnalyzers.Any(f => f.IsAnalyzing(uri));
      }

      public bool IsSupported(Uri uri)
      {
         return this.fileAnalyzers.Any(f => f.IsSupported(uri));
      }

      public void AnalyzingFinished(IAnalyzeResult result)
      {
         this.analyzingFiles--;
         if (this.OnAnalyzeFinished != null)
         {
            this.OnAnalyzeFinished(result);
         }
         StartWaitingFiles();
      }

      /// <summary>
      /// A file that no analyzer accepts is reported as failed at once.
      /// </summary>
      private void StartWaitingFiles()
      {
         while (this.analyzingFiles < this.MaxAnalyzingFiles && this.waitingFiles.Count > 0)
         {
            var uri = this.waitingFiles.Dequeue();
            this.analyzingFiles++;
            if (!this.fileAnalyzers.Any(f => f.TryAnalyzeAsync(this, uri)))
            {
               AnalyzingFinished(new FailedAnalyzeResult(uri));
            }
         }
      }
   }
}
