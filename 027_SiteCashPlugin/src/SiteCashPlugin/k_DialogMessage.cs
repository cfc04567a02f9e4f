using System.Runtime.InteropServices;
using GarmeVanRuntimeLib;

namespace SiteCashPlugin
{
	/// <summary>
	/// The object an HTML dialog's script reads as "DialogMessage": the kiosk's message and title
	/// ids to show, and a third value the page is given as it is.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class k_DialogMessage
	{
		private IGarmeVan4 mk_GarmeVan;

		public k_DialogMessage(IGarmeVan4 ak_GarmeVan, int ai_MessageID, int ai_TitleID, int ai_Parameter)
		{
			mk_GarmeVan = ak_GarmeVan;
			MessageID = ai_MessageID;
			TitleID = ai_TitleID;
			Parameter = ai_Parameter;
		}

		public int MessageID { get; private set; }
		public int TitleID { get; private set; }
		public int Parameter { get; private set; }
		public object GarmeVan { get { return mk_GarmeVan; } }
	}
}
