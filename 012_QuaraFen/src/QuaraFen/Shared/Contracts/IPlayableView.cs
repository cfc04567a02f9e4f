using System;
using System.Windows.Controls;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     The view of a playable: the view factory sets its playable and builds the views of the
    ///     child playables into its element collection.
    /// </summary>
    public interface IPlayableView
    {
        IPlayable Playable { get; set; }

        UIElementCollection UIElementCollection { get; }
    }

    /// <summary>
    ///     Builds the view tree of a playable tree into a container.
    /// </summary>
    public interface IPlayableViewFactory
    {
        IPlayableView Create(IPlayable playable, UIElementCollection rootContainer);
    }

    /// <summary>
    ///     The metadata of an exported view: the name of the playable it shows.
    /// </summary>
    public interface IPlayableViewMetadata
    {
        string PlayableName { get; }
    }

    /// <summary>
    ///     The transition effect a view shows its playable with; the view disposes it.
    /// </summary>
    public interface IPlayableViewTransitionEffectInfo : IDisposable
    {
    }
}
