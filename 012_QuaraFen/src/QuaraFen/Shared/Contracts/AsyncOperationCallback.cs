namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    /// This delegate is used for operation and progress callbacks.
    /// </summary>
    /// <param name="ak_Operation"></param>
    public delegate void AsyncOperationCallback(IAsyncOperation ak_Operation);
}
