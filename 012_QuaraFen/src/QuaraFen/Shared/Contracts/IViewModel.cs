namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     A view model that a view attaches while it is loaded and activates while it has the focus.
    /// </summary>
    public interface IViewModel
    {
        bool IsContext { get; }

        void Attach();

        void Detach();

        void SetActivation(bool isActive);
    }
}
