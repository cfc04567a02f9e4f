/*
 * Turns a binary stream into an enumerator: subclasses supply ReadElement, and MoveNext calls it
 * once per step until the stream's position reaches its length. The list variant reads every
 * remaining item into one element, keeping those the optional filter accepts, so a single MoveNext
 * consumes the rest of the stream and the next call returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dralevio.Common
{
  public abstract class k_StreamItemEnumerator<T> : IEnumerator<T>
  where T : class
  {
    protected BinaryReader      mk_Reader;
    protected readonly Stream   mk_Stream;

    protected T mk_Current;

    protected abstract T ReadElement();

    public k_StreamItemEnumerator(BinaryReader ak_Reader) 
    { 
      mk_Reader = ak_Reader;
      mk_Stream = ak_Reader.BaseStream;
    }

    public void Detach()
    {
      // After Detach, Dispose no longer closes the reader, so the caller keeps ownership of it.
      mk_Reader = null;
    }

    #region IEnumerator<T> Members

    public T Current
    {
      get { return mk_Current; }
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      if (mk_Reader != null)
      {
        mk_Reader.Close();
      }
    }

    #endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
      get { return mk_Current; }
    }

    public bool MoveNext()
    {
      // Returns false at the end without reading, leaving Current at the last element.
      if (mk_Stream.Position >= mk_Stream.Length) return false;

      mk_Current = ReadElement();
      return true;
    }

    public void Reset()
    {
      mk_Current = null;

      mk_Stream.Seek(0, SeekOrigin.Begin);
    }

    #endregion

  } // k_StreamItemEnumerator



  public abstract class k_StreamListEnumerator<T> : k_StreamItemEnumerator<IEnumerable<T>>
  {
    private  Predicate<T> mf_Filter;
    private  readonly int mi_MaxLength;

    protected abstract T ReadItem();

    public k_StreamListEnumerator(BinaryReader ak_Reader, int ai_MaxLength, Predicate<T> af_Filter) : base(ak_Reader) 
    { 
      mi_MaxLength = ai_MaxLength;
      mf_Filter = af_Filter;
    }


    #region i_StreamItemEnumerator<T> Members

    protected override IEnumerable<T> ReadElement()
    {
      // The max length only presizes the list; it does not cap how many items are read.
      var k_Items = new List<T>(mi_MaxLength);

      while (mk_Stream.Position < mk_Stream.Length)
      {
        T k_Item = ReadItem();

        if (mf_Filter == null || mf_Filter(k_Item))
        {
          k_Items.Add(k_Item);
        }
      }

      return k_Items;
    }

    #endregion
  } // k_StreamListEnumerator
} // namespace Common
