/*
 * Media details that a successful analysis adds to the base result: duration, natural video size,
 * and whether video and audio are present.
 */
using System;

namespace Dralevio.Wpf.Analyzer
{
   public interface IVideoAudioAnalyzeResult : IAnalyzeResult
   {
      TimeSpan NaturalDuration
      { get; }

      int NaturalVideoHeight
      { get; }

      int NaturalVideoWidth
      { get; }

      bool HasVideo
      { get; }

      bool HasAudio
      { get; }
   }
}
