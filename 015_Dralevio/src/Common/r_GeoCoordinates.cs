using System;

namespace Dralevio.Common
{
	/// <summary>
	/// Represents a latitude/longitude coordinate pair for use in geolocation-aware applications.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <see cref="r_GeoCoordinates"/> provides a lightweight value type for representing geographic coordinates.
	/// Being a struct, it is ideal for use cases where high throughput and low memory overhead are required.
	/// </para>
	/// <para>
	/// This type does not validate input values. Consumers are responsible for enforcing valid ranges
	/// (e.g., latitude: -90 to 90, longitude: -180 to 180) as appropriate to their application.
	/// </para>
	/// </remarks>
	public struct r_GeoCoordinates : IEquatable<r_GeoCoordinates>
	{
		// ------------------------------------------------------------------------------------------
		// Private fields
		// ------------------------------------------------------------------------------------------
		private Double md_Latitude;
		/// <summary>
		/// The default value has both fields at zero.
		/// </summary>
		private Double md_Longitude;

		// ------------------------------------------------------------------------------------------
		// Operators
		// ------------------------------------------------------------------------------------------
		public static Boolean operator ==(r_GeoCoordinates ar_Left, r_GeoCoordinates ar_Right)
		{
			// Both operators go through Equals so all three comparisons always agree.
			return ar_Left.Equals(ar_Right);
		} // operator ==

        public static Boolean operator !=(r_GeoCoordinates ar_Left, r_GeoCoordinates ar_Right)
        {
			return ! ar_Left.Equals(ar_Right);
        } // operator !=

		// ------------------------------------------------------------------------------------------
		// Constructors
		// ------------------------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="r_GeoCoordinates"/> struct with the specified
		/// latitude and longitude values.
		/// </summary>
		/// <param name="ad_Latitude">
		/// The geographic latitude in decimal degrees. Positive values represent north; negative values represent south.
		/// </param>
		/// <param name="ad_Longitude">
		/// The geographic longitude in decimal degrees. Positive values represent east; negative values represent west.
		/// </param>
		public r_GeoCoordinates(Double ad_Latitude, Double ad_Longitude)
		{
			md_Latitude = ad_Latitude;
			md_Longitude = ad_Longitude;
		} // Constructor

		// ------------------------------------------------------------------------------------------
		// Public methods
		// ------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the latitude component, in decimal degrees.
		/// Positive values represent north; negative values represent south.
		/// </summary>
		public Double Latitude
		{
			get { return md_Latitude; }
			// Being a struct, setting this on a copy, such as one read from a list or a dictionary
			// key, leaves the stored value unchanged.
			set { md_Latitude = value; }
		} // Latitude

		/// <summary>
		/// Gets or sets the longitude component, in decimal degrees.
		/// Positive values represent east; negative values represent west.
		/// </summary>
		public Double Longitude
		{
			get { return md_Longitude; }
			set { md_Longitude = value; }
		} // Longitude

		public Boolean Equals(r_GeoCoordinates ar_Other)
		{
			// Exact comparison with no tolerance: values that differ only by rounding are unequal,
			// and NaN never equals anything, itself included.
			return (md_Latitude == ar_Other.md_Latitude && md_Longitude == ar_Other.md_Longitude);
		} // Equals

		public override bool Equals(object obj)
		{
			// Null and boxed values of any other type give false rather than throwing.
			return obj is r_GeoCoordinates && Equals((r_GeoCoordinates)obj);
		} // Equals

		public override int GetHashCode()
		{
			// Must stay consistent with Equals. XOR is symmetric, so (10, 20) and (20, 10) share a
			// hash, while Equals still tells them apart.
			return md_Latitude.GetHashCode() ^ md_Longitude.GetHashCode();
		} // GetHashCode
	} // r_GeoCoordinates
} // namespace Dralevio.Common
