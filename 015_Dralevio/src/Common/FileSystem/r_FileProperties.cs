/*
 * Holds a set of e_FileProperty values in a struct. Values below 64 are bits in a 64-bit mask, and
 * larger ones go into a list. Add, Remove and Contains pick the store by that split, while the
 * bitwise operators and mask members touch only the mask. Enumeration yields the set bits in
 * ascending order, then the listed values. Copies made by assignment, the operators, Convert or
 * ExtendedValues keep the same list object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dralevio.Common.FileSystem
{
	[Serializable]
	public struct r_FileProperties : IEnumerable<e_FileProperty>, IEnumerable<ushort>
	{
		/// <summary>
		/// Bit n is set when property n (0–63) is in the set; for example, property 3 sets the bit
		/// with value 8.
		/// </summary>
		private ulong mul_Mask;
		private readonly List<e_FileProperty> mk_AdvValues;

		#region Operators

		public static r_FileProperties operator &(r_FileProperties ar_Prop1, e_FilePropertyMask ae_Mask2)
		{
			// The result gets the combined mask but the very same list object as ar_Prop1, so
			// listed values are shared rather than copied.
			return new r_FileProperties(ar_Prop1.mul_Mask & (ulong)ae_Mask2, ar_Prop1.mk_AdvValues);
		}

		public static r_FileProperties operator |(r_FileProperties ar_Prop1, e_FilePropertyMask ae_Mask2)
		{
			return new r_FileProperties(ar_Prop1.mul_Mask | (ulong)ae_Mask2, ar_Prop1.mk_AdvValues);
		}

		public static r_FileProperties operator ^(r_FileProperties ar_Prop1, e_FilePropertyMask ae_Mask2)
		{
			return new r_FileProperties(ar_Prop1.mul_Mask ^ (ulong)ae_Mask2, ar_Prop1.mk_AdvValues);
		}

		public static implicit operator e_FilePropertyMask(r_FileProperties ar_Prop)
		{
			return (e_FilePropertyMask)ar_Prop.mul_Mask;
		}

		#endregion

		public static readonly r_FileProperties SystemProperties = new r_FileProperties(e_FilePropertyMask.FileSystemMask);

		public static r_FileProperties Convert(IEnumerable<e_FileProperty> ak_List)
		{
			// A boxed r_FileProperties is unboxed to a copy that still shares its list; any other
			// sequence is walked and split by Add.
			if (ak_List is r_FileProperties)
				return (r_FileProperties)ak_List;

			return new r_FileProperties(ak_List);
		}

		//--------------------------------------------------------------

		internal r_FileProperties(ulong aul_Mask)
		{
			mul_Mask = aul_Mask;
			mk_AdvValues = new List<e_FileProperty>();
		}

		//--------------------------------------------------------------

		public r_FileProperties(e_FilePropertyMask ae_Mask)
		{
			mul_Mask = (ulong)ae_Mask;
			mk_AdvValues = new List<e_FileProperty>();
		}

		//--------------------------------------------------------------

		public r_FileProperties(IEnumerable<e_FileProperty> ak_List)
		{
			mul_Mask = 0;
			mk_AdvValues = new List<e_FileProperty>();

			foreach (e_FileProperty le_Prop in ak_List)
				Add(le_Prop);
		}

		//--------------------------------------------------------------

		public r_FileProperties(params e_FileProperty[] ak_List)
		{
			mul_Mask = 0;
			mk_AdvValues = new List<e_FileProperty>();

			foreach (e_FileProperty le_Prop in ak_List)
				Add(le_Prop);
		}

		//--------------------------------------------------------------

		private r_FileProperties(ulong aul_Mask, List<e_FileProperty> ak_AdvValues)
		{
			mul_Mask = aul_Mask;
			mk_AdvValues = ak_AdvValues;
		}

		//--------------------------------------------------------------

		public bool HasValues { get { return mul_Mask != 0 || mk_AdvValues.Count != 0; } }
		/// <summary>
		/// 8191 keeps bits 0–12, so this is true for any bit from 13 up or any listed value; a mask
		/// of 8192 alone gives true.
		/// </summary>
		public bool HasExtendedValues { get { return (mul_Mask & ~8191uL) != 0 || mk_AdvValues.Count != 0; } }
		public e_FilePropertyMask StandardMask { get { return (e_FilePropertyMask)(mul_Mask & 8191uL); } }
		/// <summary>
		/// Wraps the high mask bits and the same list instance in a new struct.
		/// </summary>
		public IEnumerable<e_FileProperty> ExtendedValues { get { return new r_FileProperties(mul_Mask & ~8191uL, mk_AdvValues); } }

		//--------------------------------------------------------------

		public bool Contains(e_FileProperty ae_FileProperty)
		{
			// Values 64 and up cannot fit in the mask, so they are searched in the list; below
			// that a single bit test is enough.
			if ((ushort)ae_FileProperty >= 64)
				return mk_AdvValues.Contains(ae_FileProperty);
			else
				return (mul_Mask & (1uL << (ushort)ae_FileProperty)) != 0;
		}

		//--------------------------------------------------------------

		public bool ContainsMask(e_FilePropertyMask ae_FileProperties)
		{
			return (mul_Mask & (ulong)ae_FileProperties) != 0;
		}

		//--------------------------------------------------------------

		public void Add(e_FileProperty ae_FileProperty)
		{
			// List entries are not checked for duplicates, so adding 70 twice stores it twice,
			// while a bit set twice stays one bit.
			if ((ushort)ae_FileProperty >= 64)
				mk_AdvValues.Add(ae_FileProperty);
			else
				mul_Mask |= 1uL << (ushort)ae_FileProperty;
		}

		//--------------------------------------------------------------

		public void Remove(e_FileProperty ae_FileProperty)
		{
			// List.Remove drops only the first match, so a listed value added twice is still
			// present after one Remove.
			if ((ushort)ae_FileProperty >= 64)
				mk_AdvValues.Remove(ae_FileProperty);
			else
				mul_Mask &= ~(1uL << (ushort)ae_FileProperty);
		}

		//--------------------------------------------------------------

		public void RemoveMask(e_FilePropertyMask ae_FileProperties)
		{
			// Clears only mask bits; listed values of 64 and above stay.
			mul_Mask &= ~(ulong)ae_FileProperties;
		}

		//--------------------------------------------------------------

		public void Clear()
		{
			// Resets the flag bits and the listed values.
			mul_Mask = 0;
			mk_AdvValues.Clear();
		}

		//--------------------------------------------------------------

		public override string ToString()
		{
			StringBuilder sb_Buffer = new StringBuilder(512);

			foreach (e_FileProperty le_Prop in this)
			{
				if (sb_Buffer.Length != 0) 
					sb_Buffer.Append(",");

				// Appends the enum's text, so the output is comma-separated in enumeration order:
				// mask bits ascending, then listed values in insertion order.
				sb_Buffer.Append(le_Prop);
			}

			return sb_Buffer.ToString();
		}

		//--------------------------------------------------------------

		public IEnumerator<e_FileProperty> GetEnumerator()
		{
			//--- Standard flags
			if (mul_Mask != 0)
			{
				// Only bits from Name up to, but not including, MaskedMax are reported here; the
				// ushort enumerator walks all 64 bits.
				for (e_FileProperty le_Property = e_FileProperty.Name; le_Property != e_FileProperty.MaskedMax; ++le_Property)
				{
					if ((mul_Mask & (1uL << (ushort)le_Property)) != 0)
						yield return le_Property;
				}
			}

			//--- Advanced properties
			foreach (e_FileProperty le_Property in mk_AdvValues)
				yield return le_Property;
		}

		//--------------------------------------------------------------

		IEnumerator<ushort> IEnumerable<ushort>.GetEnumerator()
		{
			//--- Standard flags
			if (mul_Mask != 0)
			{
				// Covers every bit of the ulong, including any bits past MaskedMax that the typed
				// enumerator skips.
				for (ushort lus_Property = 0; lus_Property != 64; ++lus_Property)
				{
					if ((mul_Mask & (1uL << lus_Property)) != 0)
						yield return lus_Property;
				}
			}

			//--- Advanced properties
			foreach (e_FileProperty le_Property in mk_AdvValues)
				yield return (ushort)le_Property;
		}

		//--------------------------------------------------------------

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
