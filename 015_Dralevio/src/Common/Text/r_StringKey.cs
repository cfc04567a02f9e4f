/*
 * Pairs a string id with a locale id, ordering keys by id and then by locale; equality means that
 * ordering returns zero.
 */
namespace Dralevio.Common.Text
{
  /// <summary>String id and locale id tuple.</summary>
  public struct r_StringKey : System.IComparable<r_StringKey>, System.IEquatable<r_StringKey>
  {
    public readonly int     mi_Id;
    public readonly ushort  mw_Lcid;

    public r_StringKey(int ai_Id, int ai_Lcid)
    {
      mi_Id = ai_Id;
      // Only the low 16 bits are kept, so a locale of 65537 is stored as 1.
      mw_Lcid = (ushort)ai_Lcid;
    }

    #region IComparable<r_StringKey> Members

    public int CompareTo(r_StringKey ar_Key)
    {
      int i = mi_Id - ar_Key.mi_Id;
      if (i != 0)
        return i;

      i = mw_Lcid - ar_Key.mw_Lcid;
      if (i != 0)
        return i;

      return 0;
    }

    #endregion

    #region IEquatable<r_StringKey>

    public bool Equals(r_StringKey ar_Key)
    {
      return CompareTo(ar_Key) == 0;
    }

    public override bool Equals(object ak_Obj)
    {
      return ak_Obj is r_StringKey && CompareTo((r_StringKey)ak_Obj) == 0;
    }

    public override int GetHashCode()
    {
      // Equal keys share an id, so hashing the id alone keeps them consistent.
      return mi_Id;
    }

    public override string ToString()
    {
      return @"{" + mi_Id + ", " + mw_Lcid + @"}";
    }

    #endregion
  } // Dralevio.Common.Text.r_StringKey
} // Dralevio.Common.Text
