/*
 * Exposes the embedded ResX text for one type and culture as a ResourceSet, read through
 * NonSatteliteResourceReader, which GetDefaultReader also reports.
 */
using System;
using System.Globalization;
using System.Resources;

namespace cct900
{
  public class NonSatteliteResourceSet : ResourceSet
  {
    public NonSatteliteResourceSet(string ak_Type, CultureInfo culture)
      :base(new NonSatteliteResourceReader(ak_Type, culture))
    {
    }

    public override Type GetDefaultReader()
    {
      return typeof(NonSatteliteResourceReader);
    }
  }
}
