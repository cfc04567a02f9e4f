/*
 * Reads duration, natural video size and audio/video presence of media files by letting a WPF
 * MediaElement open them. TryAnalyzeAsync accepts only listed extensions, adds a MediaElement to
 * the hub's layout root, and assigns Source once the element has loaded. A 10-second
 * DispatcherTimer covers files that never open. The first of MediaOpened, MediaFailed, a Source
 * exception or the timer tick ends the job. It removes the element, reports a
 * VideoAudioAnalyzeResult or FailedAnalyzeResult to the hub, stops the timer and drops the job
 * from workingMediaElements. Later events for that job find no entry or a null timer and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dralevio.Wpf.Analyzer
{
   public class VideoAudioAnalyzer : IFileAnalyzer
   {
      /// <summary>
      /// Compared without the dot and ignoring case, so "clip.WMV" matches "wmv".
      /// </summary>
      private string[] SupportedFileExtensions = new string[] { "wmv", "mpg", "avi", "mp4", "wma" };
      /// <summary>
      /// Jobs still in flight; the event handlers look them up by sender, and IsAnalyzing looks
      /// them up by Uri.
      /// </summary>
      private List<WorkingMediaElement> workingMediaElements = new List<WorkingMediaElement>();

      public VideoAudioAnalyzer()
      {
      }

      /// <summary>
      /// Returns false with no side effects for unsupported URIs; true means that exactly one
      /// result will later reach hub.AnalyzingFinished.
      /// </summary>
      public bool TryAnalyzeAsync(IAnalyzerHub hub, Uri uri)
      {
         if (IsSupported(uri) == false)
         {
            return false;
         }

         var mediaElement = new MediaElement();
         // The handlers are shared by all jobs and find their own job through the sender.
         mediaElement.MediaOpened += mediaElement_MediaOpened;
         mediaElement.MediaFailed += mediaElement_MediaFailed;

         var workingMediaElement = new WorkingMediaElement() { Hub = hub, MediaElement = mediaElement, Uri = uri, TimeOutTimer = new DispatcherTimer() };
         workingMediaElement.TimeOutTimer.Interval = TimeSpan.FromSeconds(10);
         workingMediaElement.TimeOutTimer.Tick += (s, e) =>
         {
            // The finishing paths null the timer, and a tick that was already queued before Stop
            // still runs, so this check prevents a second report.
            if (workingMediaElement.TimeOutTimer == null)
            {
               // The tick may arrive more than once.
               return;
            }

            Analyzer.Log("workingMediaElement.TimeOutTimer");
            AnalyzeFailed(workingMediaElement);
         };

         // Source is set only after the element has loaded into the hub's visual tree; a failure
         // to set it ends the job as failed.
         mediaElement.Loaded += (s, e) =>
         {
            try
            {
               mediaElement.Source = uri;
            }
            catch (Exception ex)
            {
               Analyzer.Log("mediaElement.Loaded: " + ex.ToString());
               AnalyzeFailed(workingMediaElement);
            }
         };
         workingMediaElements.Add(workingMediaElement);
         // Adding the element to the layout root is what leads to Loaded and then to opening the
         // file.
         hub.SupportingLayoutRoot.Add(mediaElement);
         workingMediaElement.TimeOutTimer.Start();
         return true;
      }

      public bool IsAnalyzing(Uri uri)
      {
         // Uri's == compares values, so a separately built Uri for the same file matches.
         return workingMediaElements.Any(m => m.Uri == uri);
      }

      public bool IsSupported(Uri uri)
      {
         // A path with no dot yields null, and a trailing dot yields an empty string; neither is
         // in the list, so both return false.
         return SupportedFileExtensions.Contains(GetExtension(uri), StringComparer.OrdinalIgnoreCase);
      }

      void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
      {
         Analyzer.Log("mediaElement_MediaFailed: " + e.ErrorException.ToString());

         // Null when the job already ended, for example by the timeout, so a late failure is
         // ignored.
         var workingMediaElement = workingMediaElements.FirstOrDefault(w => w.MediaElement == sender);
         if (workingMediaElement == null)
         {
            return;
         }
         AnalyzeFailed(workingMediaElement);
      }

      /// <summary>
      /// Removes the element before reporting, then clears the timer and the job, so any later
      /// event for this job is ignored.
      /// </summary>
      private void AnalyzeFailed(WorkingMediaElement workingMediaElement)
      {
         var mediaElement = workingMediaElement.MediaElement;
         var result = new FailedAnalyzeResult(workingMediaElement.Uri);

         workingMediaElement.Hub.SupportingLayoutRoot.Remove(mediaElement);
         workingMediaElement.Hub.AnalyzingFinished(result);

         if (workingMediaElement.TimeOutTimer != null)
         {
            workingMediaElement.TimeOutTimer.Stop();
            workingMediaElement.TimeOutTimer = null;
         }

         workingMediaElements.Remove(workingMediaElement);
      }

      void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
      {
         var workingMediaElement = workingMediaElements.FirstOrDefault(w => w.MediaElement == sender);
         if (workingMediaElement == null)
         {
            return;
         }
         var mediaElement = workingMediaElement.MediaElement;
         var result = new VideoAudioAnalyzeResult()
         {
            Uri = workingMediaElement.Uri,
            HasAudio = mediaElement.HasAudio,
            HasVideo = mediaElement.HasVideo,
            NaturalVideoHeight = mediaElement.NaturalVideoHeight,
            NaturalVideoWidth = mediaElement.NaturalVideoWidth,
            NaturalDuration = mediaElement.NaturalDuration.HasTimeSpan ? mediaElement.NaturalDuration.TimeSpan : TimeSpan.Zero
         };

         if (workingMediaElement.TimeOutTimer != null)
         {
            workingMediaElement.TimeOutTimer.Stop();
            workingMediaElement.TimeOutTimer = null;
         }
         workingMediaElement.Hub.SupportingLayoutRoot.Remove(mediaElement);
         workingMediaElement.Hub.AnalyzingFinished(result);

         workingMediaElements.Remove(workingMediaElement);
      }

      /// <summary>
      /// Text after the last dot of the local path: "C:\v\clip.wmv" gives "wmv", "C:\v\clip" gives
      /// null, and "C:\v\clip." gives "".
      /// </summary>
      private static string GetExtension(Uri uri)
      {
         string path = uri.LocalPath;

         int index = path.LastIndexOf('.');
         if (index == -1)
         {
            return null;
         }

         if (index == path.Length - 1)
         {
            return string.Empty;
         }

         return path.Substring(index + 1, path.Length - index - 1);
      }

      /// <summary>
      /// State for one job: the hub to report to, the element opening the file, its URI, and the
      /// timeout timer, which is nulled once the job ends.
      /// </summary>
      private class WorkingMediaElement
      {
         public IAnalyzerHub Hub;
         public MediaElement MediaElement;
         public Uri Uri;
         public DispatcherTimer TimeOutTimer;
      }
   }
}
