/*
 * Contract for reporting which file extensions count as supported video, audio, picture, document,
 * text and gadget media. Each category has a list of extensions and a check that takes a path, so
 * callers can test a file directly.
 */
using System.Collections.Generic;

/// <summary>
///     This service handles media file capabilities.
/// </summary>
public interface IMediaCapabilitiesService
{
    #region Properties and fields

    List<string> SupportedVideoFileExtensions { get; }

    List<string> SupportedAudioFileExtensions { get; }

    List<string> SupportedPictureFileExtensions { get; }

    List<string> SupportedDocumentFileExtensions { get; }

    List<string> SupportedTextFileExtensions { get; }

    List<string> SupportedGadgetFileExtensions { get; }
    #endregion

    #region Methods

    bool IsSupportedVideoFileExtension(string path);

    bool IsSupportedAudioFileExtension(string path);

    bool IsSupportedPictureFileExtension(string path);

    bool IsSupportedDocumentFileExtension(string path);

    bool IsSupportedTextFileExtension(string path);

    bool IsSupportedGadgetFileExtension(string path);
    #endregion
}
