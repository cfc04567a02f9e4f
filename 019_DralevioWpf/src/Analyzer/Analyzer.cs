/*
 * Runs media file analysis on its own STA thread, which hosts a HostWindow and that window's
 * dispatcher loop. The first AnalyzeMediaFile call captures the caller's Windows identity and
 * starts the thread. It then waits on threadStartedEvent until the window exists or creation has
 * failed, and queues the URI onto the window's dispatcher. Finished results go through
 * HostWindow.OnAnalyzeFinished to the OnAnalyzeFinished callback on that thread. lockRoot
 * serializes thread creation and IsAnalyzing. Closing the window clears hostWindow and shuts the
 * dispatcher down, so the next request starts a fresh thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Threading;

namespace Dralevio.Wpf.Analyzer
{
   public class Analyzer
   {
      /// <summary>
      /// Owns hostWindow and runs its message loop; every call into the window must be marshalled
      /// to this thread.
      /// </summary>
      private Thread uiThread;
      internal HostWindow hostWindow;
      /// <summary>
      /// Captured on the calling thread and impersonated inside DoWork, so the worker thread runs
      /// with the caller's identity.
      /// </summary>
      internal WindowsIdentity impersonatedIdentity;
      private object lockRoot = new object();

      /// <summary>
      /// DoWork sets it after the window is shown or after creation has failed, and
      /// EnsureAnalyzerHub blocks on it.
      /// </summary>
      internal ManualResetEvent threadStartedEvent = new ManualResetEvent(false);
      internal List<IFileAnalyzer> fileAnalyzers = new List<IFileAnalyzer>();

      private int maxAnalyzingFiles = 2;

      public Analyzer()
      {
         fileAnalyzers.Add(new VideoAudioAnalyzer());
      }

      public int MaxAnalyzingFiles
      {
         get { return this.maxAnalyzingFiles; }
         set
         {
            // Values below 1 are raised to 1, so 0 or -3 both become 1; the new value also goes to
            // a window that already exists.
            this.maxAnalyzingFiles = Math.Max(1, value);
            if (this.hostWindow != null)
            {
               this.hostWindow.MaxAnalyzingFiles = this.maxAnalyzingFiles;
            }
         }
      }

      /// <summary>
      /// Returns as soon as the request is queued; the outcome arrives later through
      /// OnAnalyzeFinished.
      /// </summary>
      public void AnalyzeMediaFile(Uri uri)
      {
         lock (this.lockRoot)
         {
            EnsureAnalyzerHub();
            // BeginInvoke is needed because hostWindow belongs to the worker thread and cannot be
            // touched from here.
            this.hostWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
               this.hostWindow.AnalyzeMediaFile(uri);
            }));
         }
      }

      private void EnsureAnalyzerHub()
      {
         if (this.hostWindow == null)
         {
            this.impersonatedIdentity = WindowsIdentity.GetCurrent();
            this.uiThread = new Thread(new ParameterizedThreadStart(DoWork));
            // WPF windows need a single-threaded apartment.
            this.uiThread.SetApartmentState(ApartmentState.STA);
            // Cleared first because the event can still be set from a previous worker thread.
            this.threadStartedEvent.Reset();
            this.uiThread.Start(this);
            // Blocks until DoWork has created and shown the window or failed, so hostWindow is set
            // before BeginInvoke uses it.
            this.threadStartedEvent.WaitOne();
            // The catch in DoWork nulls hostWindow before signalling, so null here means the
            // window could not be created.
            if (this.hostWindow == null)
            {
               throw new InvalidOperationException("The analyzer host window could not be created.");
            }
         }
      }

      public bool IsSupported(Uri uri)
      {
         // With only VideoAudioAnalyzer registered, this is its file extension check.
         return this.fileAnalyzers.Any(f => f.IsSupported(uri));
      }

      public bool IsAnalyzing(Uri uri)
      {
         lock (this.lockRoot)
         {
            if (this.hostWindow == null)
            {
               return false;
            }

            return this.hostWindow.IsAnalyzing(uri);
         }
      }

      /// <summary>
      /// Called on the worker thread, so a handler that touches other UI must marshal to that UI's
      /// own dispatcher.
      /// </summary>
      public Action<IAnalyzeResult> OnAnalyzeFinished
      { get; set; }

      private static void DoWork(object data)
      {
         WindowsImpersonationContext impersonationContext = null;
         try
         {
            var analyzer = (Analyzer)data;
            impersonationContext = analyzer.impersonatedIdentity.Impersonate();

            analyzer.hostWindow = new HostWindow(analyzer.fileAnalyzers);
            analyzer.hostWindow.OnAnalyzeFinished += result =>
            {
               if (analyzer.OnAnalyzeFinished != null)
               {
                  analyzer.OnAnalyzeFinished(result);
               }
            };
            analyzer.hostWindow.MaxAnalyzingFiles = analyzer.maxAnalyzingFiles;
            analyzer.hostWindow.Show();
            // Set only after hostWindow is assigned and shown, so the waiting caller can use it
            // right away.
            analyzer.threadStartedEvent.Set();
            // On close, the state is reset so that the next AnalyzeMediaFile builds a new thread
            // and window.
            analyzer.hostWindow.Closed += (s, e) =>
            {
               analyzer.threadStartedEvent.Reset();
               analyzer.hostWindow = null;
               Dispatcher.CurrentDispatcher.InvokeShutdown();
            };
            // Blocks until InvokeShutdown runs from the Closed handler.
            Dispatcher.Run();
         }
         catch (Exception ex)
         {
            Analyzer.Log(ex.ToString());
            var analyzer = (Analyzer)data;
            // Nulls the window and signals, so EnsureAnalyzerHub throws instead of waiting
            // forever.
            analyzer.hostWindow = null;
            analyzer.threadStartedEvent.Set();
         }
         finally
         {
            if (impersonationContext != null)
            {
               impersonationContext.Undo();
            }
         }
      }

      /// <summary>
      /// Appends one line to a file in the temp folder; any I/O error is swallowed, so logging
      /// never throws to its callers.
      /// </summary>
      public static void Log(string text)
      {
         try
         {
            using (var writer = new System.IO.StreamWriter(System.IO.Path.GetTempPath() + "SRAnalyzer.txt", true))
            {
               writer.WriteLine(text);
            }
         }
         catch { }
      }
   }
}
