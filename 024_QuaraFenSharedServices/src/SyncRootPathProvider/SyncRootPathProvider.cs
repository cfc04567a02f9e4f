/*
 * Reads the sync root folder path from the blackboard service each time SyncRootPath is read, with
 * no caching in between.
 */
using Unity;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.Blackboard.CtS.ContentManagement;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Services.SyncRootPathProvider {
	public class SyncRootPathProvider : ISyncRootPathProvider {

		IBlackboardServiceProvider blackboardServiceProvider;

		#region CTOR
		[Log]
		public SyncRootPathProvider( IUnityContainer container, IBlackboardServiceProvider blackboardServiceProvider ) : base() {
			this.blackboardServiceProvider = blackboardServiceProvider;
		}
		#endregion

		#region ISyncRootPathProvider Members

		public string SyncRootPath {
			get {
				// There are three outcomes: the stored value when the item exists, an empty string
				// when it is absent, and null when the lookup or the string cast throws. Callers
				// must therefore tell null apart from empty.
				try
				{
					Dralevio.Common.r_Expirable item;
					if ( blackboardServiceProvider.BlackboardService.TryGetItem( k_ClassPath<SyncRootFolder>.FN, out item ) ) {
						return ( string )item.Value;
					}
					return string.Empty;
				}
				catch
				{
				}

				return null;
			}
		}

		#endregion
	}
}
