using System;
using System.Windows.Markup;
using Dralevio.Common.Text;

namespace Dralevio.Wpf
{
   /// <summary>
   /// Resource <see cref="NString"/> extension.
   /// </summary>
   public class SidExtension : MarkupExtension
   {
      /// <summary>
      /// Per thread, so each UI thread must set its own table before markup using this extension is
      /// loaded.
      /// </summary>
      [ThreadStatic]
      private static IStringTable mk_StringTable;

      /// <summary>
      /// Resource id passed from markup.
      /// </summary>
      private int mi_Id;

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
      /// Creates an instance of <see cref="SidExtension"/> for the specified <see cref="NString"/> Id.
      /// </summary>
      /// <param name="ai_Id">The unique id of the resource string.</param>
      public SidExtension(int ai_Id)
      {
         this.mi_Id = ai_Id;
      }

      /// <summary>
      /// Return the resource string.
      /// </summary>
      public override object ProvideValue(IServiceProvider ak_ServiceProvider)
      {
         // Without a table for this thread, markup shows the placeholder instead of throwing.
         if (mk_StringTable == null)
            return "{n/a}";

         // Returns whatever the table yields for this id.
         return mk_StringTable.Load(this.mi_Id);
      }
   }
}
