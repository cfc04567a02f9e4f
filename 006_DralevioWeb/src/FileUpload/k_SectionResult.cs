/*
 * Holds an offset and one of two actions, both set once by the constructor and exposed only
 * through read-only properties.
 */
namespace Dralevio.Web.FileUpload {
	class k_SectionResult {
		public enum SectionAction {
			BoundaryReached,
			NoBoundaryKeepBuffer
		}

		private SectionAction mk_NextAction;
		public SectionAction NextAction {
			get { return mk_NextAction; }
		}

		private int mi_NextOffset;

		public int NextOffset {
			get { return mi_NextOffset; }
		}

		public k_SectionResult(int ai_NextOffset, SectionAction ak_NextAction) {
			mk_NextAction = ak_NextAction;
			mi_NextOffset = ai_NextOffset;
		}
	}
}
