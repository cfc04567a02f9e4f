namespace QuaraFen.Shared.Logger
{
    /// <summary>
    ///     Logger names under which a LogAttribute logs instead of the method's type.
    /// </summary>
    public static class Categories
    {
        public const string Timer = "Timer";
    }
}
