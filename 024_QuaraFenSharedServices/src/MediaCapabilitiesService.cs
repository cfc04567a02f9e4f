/*
 * Decides whether a file path falls into a supported media category by comparing the path's
 * extension with a fixed extension list for that category. Each IsSupported…FileExtension wrapper
 * passes its category's list to IsSupportedExtension, which does the comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Services {
	public class MediaCapabilitiesService : IMediaCapabilitiesService {
		/// <summary>
		/// Each getter builds a new list on every read, so a caller that edits the returned list
		/// changes nothing that later reads or the checks below will see.
		/// </summary>
		public List<string> SupportedVideoFileExtensions {
			get {
				return new List<string> { ".3gp", ".avi", ".mov", ".mp4", ".m4v", ".mpg", ".mpeg", ".wmv" };
			}
		}

		public List<string> SupportedAudioFileExtensions {
			get {
				return new List<string> { ".wma" };
			}
		}

		public List<string> SupportedPictureFileExtensions {
			get {
				return new List<string> { ".png", ".jpeg", ".jpg" };
			}
		}

		public List<string> SupportedDocumentFileExtensions {
			get {
				return new List<string> { ".pdf" };
			}
		}

		public List<string> SupportedTextFileExtensions {
			get {
				return new List<string> { ".txt" };
			}
		}

		public List<string> SupportedGadgetFileExtensions {
			get {
				return new List<string> { ".xml" };
			}
		}

		[Log]
		public MediaCapabilitiesService() {
		}

		/// <summary>
		/// Path.GetExtension keeps the leading dot and takes only the last segment, so "clip.MP4"
		/// gives ".MP4", which matches ".mp4" under the case-insensitive compare, while "a.mp4.txt"
		/// gives ".txt"; a path with no extension yields an empty string and returns false.
		/// </summary>
		public bool IsSupportedExtension(string path, List<string> supportedExtension) {
			string ext = Path.GetExtension(path);
			// Any count above zero counts as a match, so a repeated entry in the list does not
			// change the answer.
			return 0<supportedExtension.Count(e => e.Equals(ext, StringComparison.InvariantCultureIgnoreCase));
		}

		public bool IsSupportedVideoFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedVideoFileExtensions);
		}

		public bool IsSupportedAudioFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedAudioFileExtensions);
		}

		public bool IsSupportedPictureFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedPictureFileExtensions);
		}

		public bool IsSupportedDocumentFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedDocumentFileExtensions);
		}

		public bool IsSupportedTextFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedTextFileExtensions);
		}

		public bool IsSupportedGadgetFileExtension(string path) {
			return IsSupportedExtension(path, this.SupportedGadgetFileExtensions);
		}
	}
}
