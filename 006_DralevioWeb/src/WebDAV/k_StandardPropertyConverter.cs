/*
 * Translates DAV: properties between the file system's e_FileProperty values and their WebDAV XML
 * form: element names, element values written into responses, and text parsed back into k_FileInfo
 * fields. Every conversion goes through the nested e_Property enum, whose lowercase member names
 * are the element names and whose numbers are cast to and from e_FileProperty through ushort.
 * TryWriteProperty writes one element per property and hands lockdiscovery to
 * WriteLockDiscoveryDAVProperty, which reads the active locks from the lock pool the source
 * returns for the current HTTP request. TrySetProperty parses text into k_FileInfo or refuses
 * read-only properties. The static lists behind DefaultProperties, IsReadonly and IsRemovable are
 * built once and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;


namespace Dralevio.Web.WebDAV
{
  /// <summary>
  /// An <see cref="IWebDAVPropertyConverter"/> implementation that knows how to convert
  /// and enumerate the standard WebDAV properties defined by RFC 2518.
  /// </summary>
  public class k_StandardPropertyConverter: IWebDAVPropertyConverter
  {
    // ReSharper disable InconsistentNaming
    internal enum e_Property
    {
      /// <summary>
      /// Each member's name is the element name written in the DAV: namespace, and its number is
      /// what ties it to an e_FileProperty, since every conversion here casts through ushort;
      /// changing a number changes which file property a member maps to.
      /// </summary>
      creationdate = 4,
      displayname = 0,
      getcontentlength = 6,
      getcontenttype = 9,
      getlastmodified = 3,
      getlastaccessed = 5,

      /// <summary>
      /// Members after this one without a value take the next number: getetag is 32, lockdiscovery
      /// 33, resourcetype 34, source 35 and supportedlock 36, so the explicit 37 on ishidden
      /// follows on without a gap.
      /// </summary>
      getcontentlanguage = 31,
      getetag,
      lockdiscovery,
      resourcetype,
      source,
      supportedlock,

      ishidden = 37,
      isreadonly = 38
    }
    // ReSharper restore InconsistentNaming.

    private static readonly IEnumerable<Dralevio.Common.FileSystem.e_FileProperty> mk_DefaultProperties = new[] {
      e_FileProperty.CreationTime, e_FileProperty.Name, e_FileProperty.Length, e_FileProperty.ContentType,
      e_FileProperty.LastWriteTime, e_FileProperty.ETag, e_FileProperty.LockDiscovery, e_FileProperty.ResourceType,
      e_FileProperty.SupportedLock, e_FileProperty.IsHidden, e_FileProperty.ReadOnly };
    // The properties TrySetProperty refuses.
    private static readonly IEnumerable<Dralevio.Common.FileSystem.e_FileProperty> mk_ReadOnlyProperties = new[] {
      e_FileProperty.ResourceType, e_FileProperty.ContentType, e_FileProperty.ContentLanguage, e_FileProperty.ETag,
      e_FileProperty.LockDiscovery, e_FileProperty.SupportedLock, e_FileProperty.Source };
    // Every DAV: property is live, so none can be removed.
    private static readonly IEnumerable<Dralevio.Common.FileSystem.e_FileProperty> mk_NonRemovableProperties =
      Enum.GetValues(typeof(e_Property)).Cast<e_Property>().Select(ae_Property => (e_FileProperty)(ushort)ae_Property).ToArray();
    // The ISO 8601 form of creationdate, as it is written and read.
    private const string CreationDateFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";


    /// <summary>
    /// The source is kept and asked again for the lock pool and file system each time lock
    /// discovery is written; a null source throws ArgumentNullException at once.
    /// </summary>
    public k_StandardPropertyConverter(IFileSystemSource ak_Source)
    {
      if (ak_Source == null) {
        throw new ArgumentNullException("ak_Source");
      }

      mk_Source = ak_Source;
    }

    /// <summary>
    /// NS and Pre are what Namespace and Prefix return, so every element this class writes is
    /// D:-prefixed in the DAV: namespace.
    /// </summary>
    public static readonly string NS = "DAV:";
    public static readonly string Pre = "D";
    private readonly IFileSystemSource mk_Source;

    /// <summary>
    /// Writes one activelock element for each lock the pool returns, as children of an element the
    /// caller has already opened; with no locks it writes nothing and that element stays empty. It
    /// passes HttpContext.Current to the source, so it depends on being called while a request is
    /// being served.
    /// </summary>
    internal void WriteLockDiscoveryDAVProperty(XmlWriter ak_Writer, k_FileInfo ak_FileInfo)
    {
      k_LockPool lk_LockPool = mk_Source.EnsureLockPool(HttpContext.Current);
      IFileSystem lk_FileSystem = mk_Source.GetFileSystem(HttpContext.Current);

      string ls_FullPath = lk_FileSystem.GetFullPath(ak_FileInfo);
      // Directories get a trailing separator, so the path handed to GetAvailableLocks carries the
      // directory form.
      if (ak_FileInfo.IsDirectory) {
        ls_FullPath += lk_FileSystem.DirectorySeparator;
      }

      List<k_LockInfo> lk_Locks = lk_LockPool.GetAvailableLocks(ls_FullPath, true);

      foreach (k_LockInfo lk_Lock in lk_Locks) {
        ak_Writer.WriteStartElement(Pre, "activelock", NS);

        ak_Writer.WriteStartElement(Pre, "locktype", NS);
        ak_Writer.WriteElementString(Pre, "write", NS, null); // Only locktype to be supported.
        ak_Writer.WriteEndElement();

        ak_Writer.WriteStartElement(Pre, "lockscope", NS);
        // The enum name of Scope, lowercased, becomes the element name, so a scope named Exclusive
        // is written as exclusive.
        ak_Writer.WriteElementString(Pre, lk_Lock.Scope.ToString().ToLower(), NS, null);
        ak_Writer.WriteEndElement();

        // A lock that covers children is reported as depth Infinity, any other as 0.
        ak_Writer.WriteElementString(Pre, "depth", NS, lk_Lock.LocksChildren ? "Infinity" : "0");

        ak_Writer.WriteStartElement(Pre, "owner", NS);
        ak_Writer.WriteElementString(Pre, "href", NS, lk_Lock.Owner.HRef);
        ak_Writer.WriteEndElement();

        // Casting TotalSeconds to uint drops the fraction, so a timeout of 90.7 seconds is written
        // as Second-90.
        ak_Writer.WriteElementString(Pre, "timeout", NS, "Second-" + ((uint)lk_Lock.Timeout.TotalSeconds).ToString());

        ak_Writer.WriteStartElement(Pre, "locktoken", NS);
        // The token's string form is written inside href behind the opaquelocktoken: scheme.
        ak_Writer.WriteElementString(Pre, "href", NS, "opaquelocktoken:" + lk_Lock.Token.ToString());
        ak_Writer.WriteEndElement();

        ak_Writer.WriteEndElement();
      }
    }

    #region IPropertyConverter Members

    public string Namespace
    {
      get { return NS; }
    }

    public string Prefix
    {
      get { return Pre; }
    }

    public IEnumerable<Dralevio.Common.FileSystem.e_FileProperty> DefaultProperties
    {
      get { return mk_DefaultProperties; }
    }

    public string ConvertPropertyToString(Dralevio.Common.FileSystem.e_FileProperty ae_Property)
    {
      // Casts by number to e_Property and returns the member name, which is the element's local
      // name; a number with no member comes back as its digits, as Enum.ToString does.
      return ((e_Property)ae_Property).ToString();
    }

    public Dralevio.Common.FileSystem.e_FileProperty ParseProperty(string as_Property)
    {
      // Case-insensitive, so GETETAG maps to getetag; an unknown name makes Enum.Parse throw
      // rather than return a value.
      return (Dralevio.Common.FileSystem.e_FileProperty)(ushort)(e_Property)Enum.Parse(typeof(e_Property), as_Property, true);
    }

    public bool TryParseProperty(string as_Property, out Dralevio.Common.FileSystem.e_FileProperty ae_Property)
    {
      e_Property le_Property;
      // Enum.TryParse also accepts numeric strings, so IsDefined rejects numbers with no member:
      // "7" parses to 7 but fails the check, while "3" passes as getlastmodified.
      bool lb_Parsed = Enum.TryParse(as_Property, true, out le_Property) && Enum.IsDefined(typeof(e_Property), le_Property);
      // The out value is assigned even when parsing failed, so callers must go by the return
      // value.
      ae_Property = (Dralevio.Common.FileSystem.e_FileProperty)(ushort)le_Property;
      return lb_Parsed;
    }

    /// <summary>
    /// Writes one element and returns true, or writes nothing and returns false for a property with
    /// no case, which includes displayname and getcontentlength. With ab_WriteNameOnly each element
    /// is written empty, since WriteElementString with a null value writes an empty element.
    /// </summary>
    public bool TryWriteProperty(XmlWriter ak_Writer, Dralevio.Common.FileSystem.e_FileProperty ae_Property, k_FileInfo ak_FileInfo, bool ab_WriteNameOnly)
    {
      switch ((e_Property)ae_Property) {
        case e_Property.getlastmodified:
          // The r format gives the RFC 1123 form without converting time zones, so passing the UTC
          // value is what makes its GMT label correct.
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        ab_WriteNameOnly
                                          ? null
                                          : ak_FileInfo.LastWriteTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
          break;
        case e_Property.creationdate:
          // CreationDateFormat ends in a literal Z, so it too is given the UTC time.
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        ab_WriteNameOnly
                                          ? null
                                          : ak_FileInfo.CreationTimeUtc.ToString(CreationDateFormat,
                                                                                  DateTimeFormatInfo.InvariantInfo));
          break;
        case e_Property.getlastaccessed:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        ab_WriteNameOnly
                                          ? null
                                          : ak_FileInfo.LastAccessTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
          break;
        case e_Property.getcontenttype:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        ab_WriteNameOnly
                                          ? null
                                          : ak_FileInfo.ContentType);
          break;
        // The language is fixed text, not read from the file.
        case e_Property.getcontentlanguage:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        ab_WriteNameOnly ? null : "en-us");
          break;
        // getetag is always written empty, whether or not only names are asked for; source below
        // is handled the same way.
        case e_Property.getetag:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        null);
          break;
        case e_Property.lockdiscovery: {
          if (ab_WriteNameOnly) {
            ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace, null);
          } else {
            ak_Writer.WriteStartElement(Prefix, ConvertPropertyToString(ae_Property), Namespace);
            // The element is opened here so WriteLockDiscoveryDAVProperty can write its activelock
            // children inside it.
            WriteLockDiscoveryDAVProperty(ak_Writer, ak_FileInfo);
            ak_Writer.WriteEndElement();
          }
          break;
        }
        case e_Property.resourcetype: {
          if (ab_WriteNameOnly) {
            ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace, null);
          } else {
            ak_Writer.WriteStartElement(Prefix, ConvertPropertyToString(ae_Property), Namespace);
            // A directory gets a collection child; a file gets an empty resourcetype.
            if (ak_FileInfo.IsDirectory) {
              ak_Writer.WriteElementString(Pre, "collection", NS, null);
            }
            ak_Writer.WriteEndElement();
          }
          break;
        }
        case e_Property.source:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        null);
          break;
        // Advertises the same two lock entries for every file: exclusive write and shared write.
        case e_Property.supportedlock:
          if (ab_WriteNameOnly) {
            ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace, null);
          } else {
            ak_Writer.WriteStartElement(Prefix, ConvertPropertyToString(ae_Property), Namespace);
            ak_Writer.WriteStartElement(Pre, "lockentry", NS);
            ak_Writer.WriteStartElement(Pre, "lockscope", NS);
            ak_Writer.WriteElementString(Pre, "exclusive", NS, null);
            ak_Writer.WriteEndElement();
            ak_Writer.WriteStartElement(Pre, "locktype", NS);
            ak_Writer.WriteElementString(Pre, "write", NS, null);
            ak_Writer.WriteEndElement();
            ak_Writer.WriteEndElement();
            ak_Writer.WriteStartElement(Pre, "lockentry", NS);
            ak_Writer.WriteStartElement(Pre, "lockscope", NS);
            ak_Writer.WriteElementString(Pre, "shared", NS, null);
            ak_Writer.WriteEndElement();
            ak_Writer.WriteStartElement(Pre, "locktype", NS);
            ak_Writer.WriteElementString(Pre, "write", NS, null);
            ak_Writer.WriteEndElement();
            ak_Writer.WriteEndElement();
            ak_Writer.WriteEndElement();
          }
          break;

        case e_Property.ishidden:
          // bool.ToString gives True or False, and lowering it writes true or false.
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        (ab_WriteNameOnly ? null : ak_FileInfo.IsHidden.ToString(NumberFormatInfo.InvariantInfo).ToLower()));
          break;

        case e_Property.isreadonly:
          ak_Writer.WriteElementString(Prefix,
                                        ConvertPropertyToString(ae_Property),
                                        Namespace,
                                        (ab_WriteNameOnly ? null : ak_FileInfo.IsReadOnly.ToString(NumberFormatInfo.InvariantInfo).ToLower()));
          break;

        default:
          return false;
      }

      return true;
    }

    /// <summary>
    /// Parses text into the matching k_FileInfo field and returns true, or returns false for
    /// refused properties. Text a parser doesn't accept throws rather than returning false:
    /// ParseExact and Boolean.Parse throw FormatException.
    /// </summary>
    public bool TrySetProperty(k_FileInfo ak_FileInfo, Dralevio.Common.FileSystem.e_FileProperty ae_Property, string as_Value)
    {
      // A null value means removal and is handled before the switch, so for any property the
      // result is whatever Remove reports.
      if (as_Value == null) {
        return ak_FileInfo.Remove(ae_Property);
      }
      switch ((e_Property)ae_Property) {
        case e_Property.creationdate:
          // The form that TryWriteProperty writes, or the RFC 1123 form of the other dates.
          ak_FileInfo.CreationTimeUtc = DateTime.ParseExact(as_Value, new[] { CreationDateFormat, "r" }, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
          break;

        case e_Property.getlastmodified:
          // Only the RFC 1123 form is accepted here.
          ak_FileInfo.LastWriteTimeUtc = DateTime.ParseExact(as_Value, "r", DateTimeFormatInfo.InvariantInfo);
          break;

        case e_Property.getlastaccessed:
          ak_FileInfo.LastAccessTimeUtc = DateTime.ParseExact(as_Value, "r", DateTimeFormatInfo.InvariantInfo);
          break;

        case e_Property.getcontentlength:
          // AllowTrailingWhite alone permits no sign or leading space: "1024 " gives 1024, while "
          // 1024" or "-1" throw FormatException, and a number past the Int64 range throws
          // OverflowException.
          ak_FileInfo.Length = Int64.Parse(as_Value, NumberStyles.AllowTrailingWhite,
                                            NumberFormatInfo.InvariantInfo);
          break;

        case e_Property.ishidden:
          // Boolean.Parse ignores case and surrounding white space, so TRUE is accepted but 1
          // throws.
          ak_FileInfo.IsHidden = Boolean.Parse(as_Value);
          break;

        case e_Property.isreadonly:
          ak_FileInfo.IsReadOnly = Boolean.Parse(as_Value);
          break;

        // These seven cases leave the file untouched and return false; they are the same
        // properties listed in mk_ReadOnlyProperties.
        case e_Property.resourcetype:
          return false;

        case e_Property.getcontenttype:
          return false;

        case e_Property.getcontentlanguage:
          return false;

        case e_Property.getetag:
          return false;

        case e_Property.lockdiscovery:
          return false;

        case e_Property.supportedlock:
          return false;

        case e_Property.source:
          return false;

        // Any other property, displayname included, is stored as its raw string.
        default:
          ak_FileInfo.Set<string>(ae_Property, as_Value);
          break;
      }
      return true;
    }

    /// <summary>
    /// Every e_Property member is listed in mk_NonRemovableProperties, so this returns true only
    /// for properties outside the DAV: set.
    /// </summary>
    public bool IsRemovable(Dralevio.Common.FileSystem.e_FileProperty ae_Property)
    {
      return !mk_NonRemovableProperties.Contains(ae_Property);
    }

    public bool IsReadonly(Dralevio.Common.FileSystem.e_FileProperty ae_Property)
    {
      // A linear search of the seven properties that TrySetProperty refuses.
      return mk_ReadOnlyProperties.Contains(ae_Property);
    }

    #endregion
  }
}
