/*
 * Fills named regions with views when a user control loads and takes them out again when it
 * unloads. LoadRegions finds or re-adds each region, reuses a view already in the region or
 * remembered in the static regionViewMap, or else builds one with the pair's factory, then
 * activates it and attaches its view model. UnloadRegions removes the views and regions and
 * detaches the view models, while regionViewMap keeps them for the next load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;
using Unity;
using QuaraFen.Shared;
using ViewBase = QuaraFen.Shared.ViewBase;
using QuaraFen.ScreensaverConfig.ModuleDefinitions;

namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// Pairs the name a view gets inside its region with a factory that is called only when no
    /// existing view is found for that region.
    /// </summary>
    public struct ViewNamePair
    {
        public string ViewName;
        public Func<ViewBase> ViewGetter;
        public ViewNamePair(string viewName, Func<ViewBase> viewGetter)
        {
            this.ViewName = viewName;
            this.ViewGetter = viewGetter;
        }
    }
	public static class RegionsHelper
	{
        #region Public Methods

		/// <summary>
		/// Loads the given views into their regions when the control is loaded
		/// and unloads them when the control is unloaded.
		/// </summary>
        public static void RegisterRegionsWithViews(UserControl control, Dictionary<string, ViewNamePair> views)
		{
            // Each call adds another pair of handlers; the lambdas capture control and views, so
            // the dictionary is read again at every load and unload.
            control.Loaded += (s, e) => LoadRegions(control, views);
            control.Unloaded += (s, e) => UnloadRegions(control, views);
		}

        #endregion

        #region Static Properties

		/// <summary>
		/// Gets an instance of IUnityContainer.
		/// </summary>
		private static IUnityContainer Container
		{
			get
			{
				return Module.Container;
			}
		}
		/// <summary>
		/// Gets an instance of IRegionManager.
		/// </summary>
		private static IRegionManager CurrentRegionManager
		{
			get
			{
				// Resolved on every access rather than cached, so it follows Module.Container,
				// which Module's constructor must already have set.
				return Container.Resolve<IRegionManager>();
			}
		}

        #endregion

        #region Static Methods

        private static void LoadRegions(UserControl control, Dictionary<string, ViewNamePair> views)
        {
            foreach (var pair in views)
            {
                var regionName = pair.Key;
                var viewName = pair.Value.ViewName;

                IRegion region = null;
                // Get an instance of the System.Windows.Controls.Panel that holds the region.
                if (CurrentRegionManager.Regions.ContainsRegionWithName(regionName))
                {
                    region = CurrentRegionManager.Regions[regionName];
                }
                else if (regionViewMap.ContainsKey(regionName))
                {
                    var pairOfRegionAndView = regionViewMap[regionName];
                    region = pairOfRegionAndView.Key;
                    CurrentRegionManager.Regions.Add(region);
                }

                if (region == null)
                {
                    throw new InvalidOperationException("A region with the specified name could not be found!");
                }

                // View lookup order: by name in the region, then the view remembered for this
                // region name, and last the factory; for example, on a second load the remembered
                // view is reused and the factory is not called.
                var view = region.GetView(viewName) as ViewBase;

                if (view == null && regionViewMap.ContainsKey(regionName))
                {
                    view = regionViewMap[regionName].Value;
                }

                if (view == null)
                {
                    view = pair.Value.ViewGetter();
                }

                // If our view is a control -- and the region is in the visual tree
                if (view != null)
                {
                    // Adding is skipped when a view with that name is already in the region, so
                    // repeated loads do not add it twice.
                    if (region.GetView(viewName) == null)
                    {
                        region.Add(view, viewName);
                    }
                    regionViewMap[regionName] = new KeyValuePair<IRegion, ViewBase>(region, view);
                    region.Activate(view);

                    var viewModelBase = view.DataContext as ViewModelBase;

                    if (viewModelBase != null)
                    {
                        viewModelBase.Attach();
                        // Passing null as the property name is the usual way to tell WPF bindings
                        // that all properties changed.
                        viewModelBase.OnPropertyChanged(null);
                        viewModelBase.RefreshCommandStates();
                    }
                }
            }

            // The control's own view model is attached last, after all child views are active.
            var parentModel = control.DataContext as ViewModelBase;
            if (parentModel != null)
            {
                parentModel.Attach();
                parentModel.OnPropertyChanged(null);
                parentModel.RefreshCommandStates();
            }
        }

        private static void UnloadRegions(UserControl control, Dictionary<string, ViewNamePair> views)
        {
            foreach (var pair in views)
            {
                var regionName = pair.Key;

                // Only regions that were filled by a load are handled; names that were never
                // loaded are skipped.
                if (regionViewMap.ContainsKey(regionName))
                {
                    IRegion region = null;
                    // Get an instance of the System.Windows.Controls.Panel that holds the region.
                    if (CurrentRegionManager.Regions.ContainsRegionWithName(regionName))
                    {
                        region = CurrentRegionManager.Regions[regionName];
                    }
                    else if (regionViewMap.ContainsKey(regionName))
                    {
                        var pairOfRegionAndView = regionViewMap[regionName];
                        region = pairOfRegionAndView.Key;
                    }

                    if (region != null)
                    {
                        var view = regionViewMap[regionName].Value;

                        if (region != null && view != null)
                        {
                            region.Deactivate(view);
                            region.Remove(view);
                            var viewModel = view.DataContext as ViewModelBase;
                            if (viewModel != null)
                            {
                                viewModel.Detach();
                                viewModel.OnPropertyChanged(null);
                            }
                        }

                        // The region leaves the manager but stays in regionViewMap, which is how
                        // the next LoadRegions finds it again.
                        CurrentRegionManager.Regions.Remove(region.Name);
                    }
                }
            }

            var parentModel = control.DataContext as ViewModelBase;
            if (parentModel != null)
            {
                parentModel.Detach();
                parentModel.OnPropertyChanged(null);
            }
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Keyed by region name and shared by all controls that use this helper; it holds the last
        /// region and view loaded for each name.
        /// </summary>
        private static Dictionary<string, KeyValuePair<IRegion, ViewBase>> regionViewMap = new Dictionary<string, KeyValuePair<IRegion, ViewBase>>();

        #endregion
    }
}
