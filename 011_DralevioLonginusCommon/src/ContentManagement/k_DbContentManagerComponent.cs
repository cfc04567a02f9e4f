/*
 * Registers a content manager as a component. Initialize picks a database provider, a connection
 * string and a storage directory from optional XML arguments, then builds the manager. FindService
 * hands that manager out for IContentManager requests until Dispose releases it, so Initialize
 * must run before FindService returns anything.
 */
using System;
using Dralevio.Common.Components;
using System.Xml.Serialization;
using Dralevio.Common;
using Dralevio.Data;

namespace Dralevio.Longinus.Common.ContentManagement
{
	[ComponentConfigurationType(typeof(k_Arguments))]
	public class k_DbContentManagerComponent : IComponent
	{
		public void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
		{
			k_Arguments lk_Arguments = ak_Arguments as k_Arguments;
			string ls_ConnectionString = null;
			string ls_ProviderName = null;
			IEnvironmentDescription lk_EnvDesc = ak_SvLocator.EnsureEnvironmentDescription();
			// A content database file name takes priority: it is expanded as a path and opened
			// through the SQLite provider.
			if (lk_Arguments != null && lk_Arguments.ms_ContentDbFullName != null)
			{
				string ls_FullName = lk_Arguments.ms_ContentDbFullName;
				ls_FullName = lk_EnvDesc.ExpandPath(lk_Arguments.ms_ContentDbFullName);
				ls_ProviderName = "System.Data.SQLite";
				ls_ConnectionString = "Data Source=" + ls_FullName + ";Version=3;New=True;Cache Size=1000;";
			}
			else if (lk_Arguments != null && lk_Arguments.ms_ConnectionName != null)
			{
				IDbDataProvider lk_DbDataProvider = ak_SvLocator.FindThrow<IDbDataProvider>();
				ls_ProviderName = lk_DbDataProvider.GetProviderName(lk_Arguments.ms_ConnectionName);
				ls_ConnectionString = lk_DbDataProvider.GetConnectionString(lk_Arguments.ms_ConnectionName);
			}
			
			// Falls back to the provider's default connection when there are no arguments or
			// neither setting chose a connection.
			if(ls_ProviderName == null)
			{
				IDbDataProvider lk_DbDataProvider = ak_SvLocator.FindThrow<IDbDataProvider>();
				ls_ProviderName = lk_DbDataProvider.GetProviderName();
				ls_ConnectionString = lk_DbDataProvider.GetConnectionString();
			}

			string ls_StorageDirectory = null;
			if (lk_Arguments != null)
			{
				ls_StorageDirectory = lk_Arguments.ms_StorageDirectory;
			}

			if (ls_StorageDirectory == null)
			{
				ls_StorageDirectory = lk_EnvDesc.ExpandPath(@"$(StorageDirectory)");
				// An unchanged result means the macro is undefined, so the path falls back to the
				// common application data folder under the company and product names.
				if (ls_StorageDirectory == @"$(StorageDirectory)")
				{
					ls_StorageDirectory = lk_EnvDesc.ExpandPath(@"$(CommonApplicationData)\$(CompanyName)\$(ProductName)");
				}
			}
			else
			{
				ls_StorageDirectory = lk_EnvDesc.ExpandPath(ls_StorageDirectory);
			}

			mk_DbContentManager = k_DbContentManager.CreateContentManager(ls_ProviderName, ls_ConnectionString, ls_StorageDirectory); 
		}

		public object FindService(Type ak_Type)
		{
			if (ak_Type == typeof(IContentManager))
			{
				return mk_DbContentManager;
			}
			return null;
		}

		public void Dispose()
		{
			// Clearing the field makes a repeated Dispose do nothing.
			if(mk_DbContentManager != null)
			{
				mk_DbContentManager.Dispose();
				mk_DbContentManager = null;
			}
		}
		private k_DbContentManager mk_DbContentManager;

		[XmlRoot("Arguments", Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006")]
		public class k_Arguments
		{
			[XmlElement("ContentDbFullName")]
			public string ms_ContentDbFullName;
			[XmlElement("ConnectionName")]
			public string ms_ConnectionName;
			[XmlElement("StorageDirectory")]
			public string ms_StorageDirectory;
		}
	}
}
