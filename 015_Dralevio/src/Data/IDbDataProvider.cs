namespace Dralevio.Data
{
    /// <summary>
    /// Names the ADO.NET provider and connection string of the program's databases; without a
    /// name, those of its default database.
    /// </summary>
    public interface IDbDataProvider
    {
        string GetProviderName();
        string GetProviderName(string as_ConnectionName);
        string GetConnectionString();
        string GetConnectionString(string as_ConnectionName);
    }
}
