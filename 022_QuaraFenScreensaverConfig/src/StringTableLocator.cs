/*
 * Builds the application's string table when constructed. One XML string loader with a named
 * source is configured, the component is initialized with this object as its service locator, and
 * the table it provides is exposed through StringTable. As a locator, the object answers only
 * requests for IStringMacroMap, which it serves with its own macro map.
 */
using System;
using Dralevio.Common.Components;
using Dralevio.Common.Text;

namespace QuaraFen.ScreensaverConfig
{
	public class StringTableLocator : IServiceLocator
	{
        public IStringTable StringTable { get; protected set; }

		private k_StringMacroMap stringMacroMap = new k_StringMacroMap();	// as IStringMacroMap
		private k_StringTableComponent stringTableComponent = new k_StringTableComponent();	// as IStringTable

		/// <summary>
		/// Constructor
		/// </summary>
		public StringTableLocator()
		{
            var loaderArgs = new k_StringTableComponent.r_LoaderArguments[]
				{
					new k_StringTableComponent.r_LoaderArguments
						{
							// The type is given as a type name and an assembly name, the standard
							// .NET format for loading a type by name.
							Type = "Dralevio.Common.Text.k_XmlStringLoader, Dralevio.Common",
							Parameter = "SiteRemoteClientConfig.QuaraFen.strings"
						}
				};

            var args = new k_StringTableComponent.k_StringTableArguments();
            args.Loaders = loaderArgs;
            args.Type = "Dralevio.Common.Text.k_StringTable, Dralevio.Common";

            stringTableComponent.Initialize(this, args);
			StringTable = (IStringTable) stringTableComponent.FindService(typeof(IStringTable));
		}


		#region Implementation of IServiceLocator

        public Object FindService(Type type)
		{
			if(type == typeof(IStringMacroMap))
				return stringMacroMap;
			// Any other requested type yields null.
			return null;
		}

		#endregion
	}
}
