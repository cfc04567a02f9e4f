/*
 * Supplies resource entries for a type and culture from ResX text stored as a string in the
 * program's own resources instead of a satellite assembly. The constructor loads that text, and
 * enumeration and closing go to the wrapped ResXResourceReader.
 */
using System;
using System.Collections;
using System.Resources;
using System.Globalization;
using System.IO;

namespace cct900
{
  public class NonSatteliteResourceReader : IResourceReader
  {
    private ResXResourceReader mk_ResReader;

    public NonSatteliteResourceReader(string ak_Type, CultureInfo ak_Culture)
    {
      // The key is the type, an underscore and the culture name: type Main with culture de-DE
      // gives Main_de-DE. If no entry matches, the null result makes StringReader throw.
      String ls_Data = Properties.Resources.ResourceManager.GetString(ak_Type + "_" + ak_Culture.Name);
      StringReader lo_String = new StringReader(ls_Data);
      mk_ResReader = new ResXResourceReader(lo_String);
    }

    public IDictionaryEnumerator GetEnumerator()
    {
      return mk_ResReader.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return mk_ResReader.GetEnumerator();
    }

    public void Close()
    {
      mk_ResReader.Close();
    }

    void IDisposable.Dispose()
    {
      Close();
    }
  }
}
