using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dralevio.Common.Win32Api
{
    /// <summary>
    /// Implements the IEnumerator interface over an IEnumSTATPROPSETSTG.
    /// <see cref="http://msdn2.microsoft.com/en-us/library/x5x13z6h.aspx"/> for details
    /// </summary>
    internal class ComEnumeratorSTATPROPSETSTG : IEnumerator<Ole32Lib.STATPROPSETSTG>
    {
        /// <summary>
        /// Return the current element.
        /// </summary>
        public Ole32Lib.STATPROPSETSTG Current
        {
            get { return _elems[0]; }
        }

        /// <summary>
        /// Releases the represented enumerator (by calling Release on the IEnumSTATPROPSETSTG).
        /// </summary>
        public void Dispose()
        {
            // The field is cleared only when the remaining reference count reaches zero.
            if (_enum != null && Marshal.ReleaseComObject(_enum) == 0)
                _enum = null;
        }

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the enumeration.
        /// </summary>
        /// <returns>true if an element was fetched</returns>
        public bool MoveNext()
        {
            int elemsFetched;
            int hr = _enum.Next(_elems.Length, _elems, out elemsFetched);
            // S_OK (0) and S_FALSE (1) both mean success; S_FALSE signals fewer elements than
            // requested, so only other codes throw.
            if (hr != 0 && hr != 1)
                Marshal.ThrowExceptionForHR(hr);

            // With a one-slot buffer, zero fetched marks the end.
            return elemsFetched != 0;
        }

        /// <summary>
        /// Resach the enumerator to its initail postion
        /// </summary>
        public void Reset()
        {
            _enum.Reset();
        }

        #endregion IEnumerator Members

        #region IEnumeratorHelper Members
        internal ComEnumeratorSTATPROPSETSTG(Ole32Lib.IEnumSTATPROPSETSTG statEnum)
        {
            _enum = statEnum;
            // One slot, so each Next fetches a single entry, which Current reads from index 0.
            _elems = new Ole32Lib.STATPROPSETSTG[1];
        }
        #endregion IEnumeratorHelper Members

        #region Fields / Destructor
        Ole32Lib.IEnumSTATPROPSETSTG _enum;
        readonly Ole32Lib.STATPROPSETSTG[] _elems;
        ~ComEnumeratorSTATPROPSETSTG()
        {
            Dispose();
        }
        #endregion Fields / Destructor
    }
}
