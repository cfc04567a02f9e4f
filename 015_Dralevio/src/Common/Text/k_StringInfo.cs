/*
 * Holds the metadata of one table entry: a byte-wide set of flags and a dictionary of named
 * properties, optionally chained to a fallback info. Property lookups and the MetaFlags getter
 * consult the fallback chain. The individual flag properties, Equals and GetHashCode use only this
 * instance's own flags. k_StringTable.AddInfo links per-language infos to the language-independent
 * one through FallbackInfo.
 */
using System;
using System.Collections.Generic;

namespace Dralevio.Common.Text
{
    public class k_StringInfo
    {
        /// <summary>
        /// This single mutable instance is what k_StringTable.LoadInfo returns on a miss. Setting
        /// its flags or adding properties therefore changes what every later miss returns.
        /// </summary>
        public static readonly k_StringInfo Default = new k_StringInfo(0);

        private k_StringInfo mk_FallbackInfo;
        private IDictionary<String, object> mk_MetaProperties;
        private e_StringMetaFlags me_MetaFlags;

        public k_StringInfo(e_StringMetaFlags ae_MetaFlags)
        {
            mk_FallbackInfo = null;
            me_MetaFlags = ae_MetaFlags;
            mk_MetaProperties = new Dictionary<String, Object>();
        }

        /// <summary>
        /// The supplied dictionary is stored by reference, so properties added later through
        /// TryAddMetaProperty also appear in the caller's dictionary.
        /// </summary>
        public k_StringInfo(e_StringMetaFlags ae_MetaFlags, IDictionary<String, Object> ak_DefaultMetaProperties)
        {
            mk_FallbackInfo = null;
            me_MetaFlags = ae_MetaFlags;
            if (ak_DefaultMetaProperties != null)
            {
                mk_MetaProperties = ak_DefaultMetaProperties;
            }
            else
            {
                mk_MetaProperties = new Dictionary<String, Object>();
            }
        }

        public IDictionary<String, Object> MetaProperties
        {
            get { return mk_MetaProperties; }
        }

        public e_StringMetaFlags MetaFlags
        {
            get
            {
                // Own flags are ORed with the fallback's effective flags, and this recurses down
                // the chain. For example, own Encoded combined with a fallback Expandable reports
                // both. The setter writes only the own flags.
                if (FallbackInfo != null)
                    return (e_StringMetaFlags)((byte)me_MetaFlags | (byte)FallbackInfo.MetaFlags);
                return me_MetaFlags;
            }
            set { me_MetaFlags = value; }
        }

        /// <summary>
        /// Can this string be further expanded by macro substitution?
        /// </summary>
        public Boolean IsExpandable
        {
            get
            {
                // Reads only the own flags, so a fallback's Expandable bit does not make this
                // return true even though MetaFlags would include it.
                return ((byte)me_MetaFlags & (byte)e_StringMetaFlags.Expandable) == (byte)e_StringMetaFlags.Expandable;
            }
            set
            {
                if (value)
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags | (byte)e_StringMetaFlags.Expandable);
                else
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags & ~(byte)e_StringMetaFlags.Expandable);
            }
        }

        /// <summary>
        /// Has it been determined whether this string can be further expanded by macro substitution?
        /// </summary>
        public Boolean IsExpandableUndefined
        {
            get
            {
                return ((byte)me_MetaFlags & (byte)e_StringMetaFlags.ExpandableUndefined) == (byte)e_StringMetaFlags.ExpandableUndefined;
            }
            set
            {
                if (value)
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags | (byte)e_StringMetaFlags.ExpandableUndefined);
                else
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags & ~(byte)e_StringMetaFlags.ExpandableUndefined);
            }
        }

        public k_StringInfo FallbackInfo
        {
            get
            {
                return mk_FallbackInfo;
            }
            set
            {
                mk_FallbackInfo = value;
            }
        }

        public Boolean IsEncoded
        {
            get
            {
                return ((byte)me_MetaFlags & (byte)e_StringMetaFlags.Encoded) == (byte)e_StringMetaFlags.Encoded;
            }
            set
            {
                if (value)
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags | (byte)e_StringMetaFlags.Encoded);
                else
                    me_MetaFlags = (e_StringMetaFlags)((byte)me_MetaFlags & ~(byte)e_StringMetaFlags.Encoded);
            }
        }

        public override Boolean Equals(Object ak_StringInfoObj)
        {
            var lk_StringInfo = ak_StringInfoObj as k_StringInfo;
            if (lk_StringInfo == null)
            {
                return false;
            }

            // Only the own flags and properties are compared. FallbackInfo plays no part, so two
            // infos with different fallbacks can be equal.
            if (me_MetaFlags != lk_StringInfo.me_MetaFlags)
            {
                return false;
            }

            // Property counts must match before the keys on this side are checked; a null value
            // here throws.
            if (mk_MetaProperties.Count != lk_StringInfo.mk_MetaProperties.Count)
            {
                return false;
            }
            // Equal counts plus every key of this side being found on the other side means the key
            // sets are identical.
            foreach (KeyValuePair<String, Object> lk_MetaProperty in mk_MetaProperties)
            {
                Object lk_OtherValue;
                if (!lk_StringInfo.mk_MetaProperties.TryGetValue(lk_MetaProperty.Key, out lk_OtherValue))
                {
                    return false;
                }
                if (!lk_MetaProperty.Value.Equals(lk_OtherValue))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the property values regardless of order, so infos that are Equal hash alike.
            int metaHash = 0;
            if (mk_MetaProperties != null)
            {
                foreach (Object lk_Value in mk_MetaProperties.Values)
                {
                    metaHash ^= (lk_Value != null) ? lk_Value.GetHashCode() : 0;
                }
            }

            // The shift binds tighter than XOR, so this is (flags << 8) ^ (metaHash << 16). For
            // flags 1 and no properties the result is 256. The high 16 bits of metaHash are
            // shifted out.
            return ((byte)me_MetaFlags << 8) ^ metaHash << 16;
        }

        /// <summary>
        /// Returns null both when the property is absent from the whole fallback chain and when it
        /// is stored with a null value.
        /// </summary>
        public Object MetaProperty(String as_PropertyName)
        {
            Object value = null;

            TryGetMetaProperty(as_PropertyName, ref value);

            return value;
        }

        public bool TryAddMetaProperty(String as_PropertyName, Object ak_Object)
        {
            try
            {
                // For a Dictionary, a duplicate or null key makes Add throw. That is caught, the
                // existing value is kept, and the method returns false.
                mk_MetaProperties.Add(as_PropertyName, ak_Object);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool TryGetMetaProperty(String as_PropertyName, ref Object ak_Object)
        {
            Object lk_Value;

            if (mk_MetaProperties.TryGetValue(as_PropertyName, out lk_Value))
            {
                ak_Object = lk_Value;
                return true;
            }

            // On a miss here the chain is searched recursively, and ak_Object stays untouched if
            // no info in the chain has the key.
            return mk_FallbackInfo != null && mk_FallbackInfo.TryGetMetaProperty(as_PropertyName, ref ak_Object);
        }
    }
}
