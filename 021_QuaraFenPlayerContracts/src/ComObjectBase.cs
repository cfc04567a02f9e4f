/*
 * Lets any subclass describe its own public fields at run time, returning one ComPropertyInfo per
 * field in a ComArrayList.
 */
using System.Reflection;

namespace QuaraFen.Player.Contracts
{
    public class ComObjectBase
    {
        public ComArrayList GetPropertyInfos()
        {
            var list = new ComArrayList();

            // GetFields() returns only public fields, not properties, and in no guaranteed order.
            // A member must therefore be a public field to appear in the list.
            var fields = GetType().GetFields();

            foreach (var field in fields)
            {
                list.Add(
                    new ComPropertyInfo
                    {
                        Name = field.Name,
                        TypeName = field.FieldType.Name,
                        FullTypeName = field.FieldType.ToString()
                    });
            }

            return list;
        }
    }
}
