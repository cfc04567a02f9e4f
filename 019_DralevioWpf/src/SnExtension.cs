using System;
using System.Windows.Markup;
using System.Xml;
using Dralevio.Common.Text;

namespace Dralevio.Wpf
{
   /// <summary>
   /// Resource <see cref="NString"/> extension.
   /// </summary>
   public class SnExtension : MarkupExtension
   {
      /// <summary>
      /// Per thread; each UI thread must assign its own table.
      /// </summary>
      [ThreadStatic]
      private static IStringTable mk_StringTable;

      private string ms_Name;

      /// <summary>
      /// Get or set the resource string table.
      /// </summary>
      public static IStringTable StringTable
      {
         get
         {
            return mk_StringTable;
         }
         set
         {
            mk_StringTable = value;
         }
      }

      /// <summary>
      /// Creates an instance of <see cref="SnExtension"/> for the specified <see cref="NString"/>.
      /// </summary>
      /// <param name="as_Name">The name of the resource string.</param>
      public SnExtension(string as_Name)
      {
         this.ms_Name = as_Name;
      }

      /// <summary>
      /// Return the resource string.
      /// </summary>
      public override object ProvideValue(IServiceProvider ak_ServiceProvider)
      {
         // Markup shows the placeholder when no table is set on this thread.
         if (mk_StringTable == null)
            return "{n/a}";

         string ls_Text;
         // The text is first looked up by name.
         if (mk_StringTable.TryLoad(this.ms_Name, out ls_Text))
            return ls_Text;

         // If no name matches, the text is read as a numeric id; "42" loads id 42.
         int li_Id;
         try
         {
            li_Id = XmlConvert.ToInt32(this.ms_Name);
         }
         catch
         {
            // Neither a known name nor an integer; the placeholder shows the name to make it easy
            // to find.
            return "{n/a: " + this.ms_Name + "}";
         }

         return mk_StringTable.Load(li_Id);
      }
   }
}
