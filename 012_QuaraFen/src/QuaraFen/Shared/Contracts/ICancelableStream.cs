/*
 * Lets a caller cancel a stream's ongoing work through one method.
 */
namespace QuaraFen.Shared.Contracts
{
    public interface ICancelableStream 
    {
        #region Methods

        void Cancel();
        #endregion
    }
}
