/*
 * Successful media result that VideoAudioAnalyzer builds from an opened MediaElement; the setters
 * are internal, and Success always returns true.
 */
using System;

namespace Dralevio.Wpf.Analyzer
{
   public class VideoAudioAnalyzeResult : IAnalyzeResult, IVideoAudioAnalyzeResult
   {
      public TimeSpan NaturalDuration
      { get; internal set; }

      public int NaturalVideoHeight
      { get; internal set; }

      public int NaturalVideoWidth
      { get; internal set; }

      public bool HasVideo
      { get; internal set; }

      public bool HasAudio
      { get; internal set; }

      public Uri Uri
      { get; internal set; }

      public bool Success
      {
         get { return true;  }
      }
   }
}
