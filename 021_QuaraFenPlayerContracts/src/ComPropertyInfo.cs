/*
 * Holds one field's name with its short and namespace-qualified type names.
 */
namespace QuaraFen.Player.Contracts
{
    public class ComPropertyInfo
    {
        public string Name;
        public string TypeName;
        public string FullTypeName;
    }
}
