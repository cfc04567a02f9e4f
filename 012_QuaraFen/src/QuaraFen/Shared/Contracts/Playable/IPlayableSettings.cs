using System;

namespace QuaraFen.Shared.Contracts.Playable
{
    /// <summary>
    ///     The settings of a playable, stored as XML in the media file's custom settings.
    /// </summary>
    public interface IPlayableSettings
    {
        string PlayableName { get; set; }

        string PlayableSettingsName { get; set; }

        void ResetToDefaultValues();
    }

    /// <summary>
    ///     Settings of a gadget, which has no media length of its own.
    /// </summary>
    public interface IGadgetPlayableSettings
    {
        TimeSpan NaturalLength { get; set; }
    }
}
