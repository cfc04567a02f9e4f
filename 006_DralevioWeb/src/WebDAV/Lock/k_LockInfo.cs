/*
 * Lock data types. r_User is a value with field-wise equality and a hash code derived from its
 * text. k_LockInfo holds the fixed details of one lock, and its only mutable part is Date, which
 * is read and written through Interlocked. Two k_LockInfo objects are equal only when they are the
 * same instance.
 */
using System;
using System.Threading;

namespace Dralevio.Web.WebDAV.Lock
{
	/// <summary>
	/// Lock user structure.
	/// </summary>
	[Serializable]
	public struct r_User
	{
		public readonly string UserName;
		public readonly string HRef;

		public r_User(string as_UserName,string as_HRef)
		{
			UserName = as_UserName;
			HRef = as_HRef;
		}

		/// <summary>
		/// Compares both strings ordinally; an object of any other type is never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is r_User))
				return false;

			r_User lk_User = (r_User)obj;
			return (UserName == lk_User.UserName && HRef == lk_User.HRef);
		}

		public override string ToString()
		{
			return HRef + ", locked from " + (UserName ?? "<unknown>");
		}

		public override int GetHashCode()
		{
			// Equal users produce the same ToString text, so equal values share a hash code.
			return ToString().GetHashCode();
		}
	}

	/// <summary>
	/// Holds lock information.
	/// </summary>
	[Serializable]
	public class k_LockInfo : IEquatable<k_LockInfo>
	{
		public readonly string ResourceUri;
		public readonly TimeSpan Timeout;
		public readonly e_LockScope Scope;
		public readonly r_User Owner;
		public readonly bool LocksChildren;
		/// <summary>
		/// Stored as raw ticks so Interlocked can read and replace the 64-bit value atomically,
		/// even in 32-bit processes where a plain long access can tear.
		/// </summary>
		private long ml_DateTicks;
		public readonly Guid Token;

		/// <summary>
		/// Initializes a new instance of the LockInfo class.
		/// </summary>
		public k_LockInfo(string as_ResourceUri, TimeSpan ar_Timeout, e_LockScope ae_Scope, r_User ar_Owner, bool ab_LocksChildren, DateTime ar_Date, Guid ar_Token)
		{
			ResourceUri = as_ResourceUri;
			Timeout = ar_Timeout;
			Scope = ae_Scope;
			Owner = ar_Owner;
			LocksChildren = ab_LocksChildren;
			ml_DateTicks = ar_Date.Ticks;
			Token = ar_Token;
		}

		/// <summary>
		/// Initializes a new instance of the LockInfo class with default now date and random Guid token.
		/// </summary>
		public k_LockInfo(string as_ResourceUri, TimeSpan ar_Timeout, e_LockScope ae_Scope, r_User ar_Owner, bool ab_LocksChildren)
			: this(as_ResourceUri, ar_Timeout, ae_Scope, ar_Owner, ab_LocksChildren, DateTime.UtcNow, Guid.NewGuid())
		{

		}

		public DateTime Date
		{
			get
			{
				// Rebuilt from ticks alone, so the result has Kind Unspecified even when UtcNow
				// was stored.
				return new DateTime(Interlocked.Read(ref ml_DateTicks));
			}
			set
			{
				Interlocked.Exchange(ref ml_DateTicks, value.Ticks);
			}
		}

		public override bool Equals(object ak_Obj)
		{
			k_LockInfo lk_LockInfo = ak_Obj as k_LockInfo;
			if (lk_LockInfo == null)
				return false;

			return Equals(lk_LockInfo);
		}

		public bool Equals(k_LockInfo ak_Other)
		{
			// Identity equality: two locks with identical fields are still different.
			return ReferenceEquals(this, ak_Other);
		}

		public override int GetHashCode()
		{
			// The object's default hash, consistent with reference equality.
			return base.GetHashCode();
		}
	}
}
