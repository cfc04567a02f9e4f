// Stand-in for the regions of Prism 2 (Microsoft.Practices.Composite): named regions hold views;
// a view type registered with a region's name is built by the container when the region is added.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegion
    {
        string Name { get; set; }

        IEnumerable<object> ActiveViews { get; }

        void Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }
}

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    public class Region : IRegion
    {
        private readonly List<KeyValuePair<string, object>> views = new List<KeyValuePair<string, object>>();
        private readonly List<object> activeViews = new List<object>();

        public string Name { get; set; }

        public IEnumerable<object> ActiveViews
        {
            get { return activeViews.ToList(); }
        }

        public void Add(object view, string viewName)
        {
            // A second view under an existing name is simply kept here; Prism's region throws for
            // a duplicate view name.
            views.Add(new KeyValuePair<string, object>(viewName, view));
        }

        public void Remove(object view)
        {
            views.RemoveAll(v => v.Value == view);
            activeViews.Remove(view);
        }

        public void Activate(object view)
        {
            // A view that was never added is still activated here; Prism throws for a view the
            // region does not contain.
            if (!activeViews.Contains(view))
                activeViews.Add(view);
        }

        public void Deactivate(object view)
        {
            activeViews.Remove(view);
        }

        public object GetView(string viewName)
        {
            return views.Where(v => v.Key == viewName).Select(v => v.Value).FirstOrDefault();
        }
    }

    public class RegionManager : IRegionManager, IRegionCollection
    {
        private readonly IUnityContainer container;
        private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();
        private readonly Dictionary<string, List<Type>> registeredViews = new Dictionary<string, List<Type>>();

        public RegionManager(IUnityContainer container)
        {
            this.container = container;
        }

        public IRegionCollection Regions
        {
            get { return this; }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            List<Type> viewTypes;
            if (!registeredViews.TryGetValue(regionName, out viewTypes))
                registeredViews[regionName] = viewTypes = new List<Type>();
            viewTypes.Add(viewType);
            if (regions.ContainsKey(regionName))
                regions[regionName].Add(container.Resolve(viewType), null);
            return this;
        }

        IRegion IRegionCollection.this[string regionName]
        {
            get { return regions[regionName]; }
        }

        void IRegionCollection.Add(IRegion region)
        {
            regions.Add(region.Name, region);
            List<Type> viewTypes;
            if (registeredViews.TryGetValue(region.Name, out viewTypes))
                foreach (var viewType in viewTypes)
                    region.Add(container.Resolve(viewType), null);
        }

        bool IRegionCollection.Remove(string regionName)
        {
            return regions.Remove(regionName);
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return regions.ContainsKey(regionName);
        }
    }
}
