using System.Windows.Media.Effects;

namespace QuaraFen.Shared.Ui.Transitions
{
    /// <summary>
    /// A transition between two views, registered by name (see the module); nothing resolves one
    /// yet.
    /// </summary>
    public interface ITransitionApplicator
    {
    }

    /// <summary>A transition that a shader effect draws.</summary>
    public class ShaderTransitionApplicator<TEffect> : ITransitionApplicator where TEffect : ShaderEffect, new()
    {
    }
}
