/*
 * Creates single-instance Windows performance counter categories and opens writable counters in
 * them. When an existing category does not match the requested counters, it is deleted and created
 * again.
 */
using System;
using System.Diagnostics;

namespace Dralevio.Longinus.Common.PerfCounter
{
	public class k_PerfCounterHelper
	{
		public struct r_CounterDescription
		{
			#region Properties

			public string					Name			{ get; set; }
			public string					HelpString		{ get; set; }
			public PerformanceCounterType	Type			{ get; set; }

			#endregion
		}


		public static void CreateCategory(string as_CategoryName, string as_CategoryHelp, params r_CounterDescription[] ak_CounterDescs)
		{
			if (string.IsNullOrEmpty(as_CategoryName))
			{
				throw new ArgumentException("as_CategoryName is null or empty.");
			}

			if (ak_CounterDescs == null || ak_CounterDescs.Length == 0)
			{
				throw new ArgumentException("ak_CounterDesc is null or empty.");
			}

			if (PerformanceCounterCategory.Exists(as_CategoryName))
			{
				foreach (var lr_CounterDesc in ak_CounterDescs)
				{
					// A category is rebuilt when any described counter is missing or has a
					// different type. Extra counters already in the category do not trigger a
					// rebuild.
					if (!PerformanceCounterCategory.CounterExists(lr_CounterDesc.Name, as_CategoryName) || (lr_CounterDesc.Type != new PerformanceCounter(as_CategoryName, lr_CounterDesc.Name, false).CounterType))
					{
						PerformanceCounterCategory.Delete(as_CategoryName);
						break;
					}
				}
			}

			// Also true right after the delete above, so the category is recreated with all the
			// described counters.
			if (!PerformanceCounterCategory.Exists(as_CategoryName))
			{
				var lk_CounterCollection = new CounterCreationDataCollection();
				foreach (var lk_Desc in ak_CounterDescs)
				{
					var lk_Counter = new CounterCreationData(lk_Desc.Name, lk_Desc.HelpString, lk_Desc.Type);
					lk_CounterCollection.Add(lk_Counter);
				}
				PerformanceCounterCategory.Create(as_CategoryName, as_CategoryHelp, PerformanceCounterCategoryType.SingleInstance, lk_CounterCollection);
			}
		}

		public static PerformanceCounter GetCounter(string as_CategoryName, string as_CounterName)
		{
			if (string.IsNullOrEmpty(as_CategoryName))
			{
				throw new ArgumentException("as_CategoryName is null or empty.");
			}

			if (!PerformanceCounterCategory.Exists(as_CategoryName))
			{
				throw new ArgumentException("The category " + as_CategoryName + " not found");
			}

			// readOnly false opens the counter for writing. A missing counter name is left to
			// PerformanceCounter to reject.
			return new PerformanceCounter(as_CategoryName, as_CounterName, false);
		}
	}
}
