/*
 * Builds a tree of views that mirrors a tree of playables, finding the concrete view type for each
 * node through MEF exports whose metadata names a playable. The constructor composes once from
 * assemblies in the current directory to fill AvailableViews. Create then walks the playables
 * recursively, adding each view to the given collection and building children into that view's own
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows.Controls;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Ui.ViewFactory
{
    [Export(typeof(IPlayableViewFactory))]
    public class PlayableViewFactory : IPlayableViewFactory
    {
        private IUnityContainer container;

        [ImportMany(AllowRecomposition = true)]
        public List<ExportFactory<IPlayableView, IPlayableViewMetadata>> AvailableViews { get; set; }

        [Log]
        public PlayableViewFactory(IUnityContainer container)
        {
            this.container = container;
            ComposeParts();
        }

        private void ComposeParts()
        {
            // "." is the process's current working directory, so the scanned assemblies depend on
            // where the process started.
            var catalog = new DirectoryCatalog(".");
            var compositionContainer = new CompositionContainer(catalog);
            // Exports the Unity container into the MEF container so view parts can import it.
            compositionContainer.ComposeExportedValue(container);
            compositionContainer.ComposeParts(this, container);
        }

        public IPlayableView Create(IPlayable playable, UIElementCollection rootContainer)
        {
            return CreateInternal(playable, rootContainer);
        }

        private IPlayableView CreateInternal(IPlayable playable, UIElementCollection rootContainer)
        {
            // Each view joins its parent collection before its children are built; the children go
            // into view.UIElementCollection.
            var view = CreatePlayableViewInternal(playable, rootContainer);
            rootContainer.Add(view as System.Windows.UIElement);

            if (playable.ChildPlayables != null)
            {
                foreach (var childPlayable in playable.ChildPlayables)
                {
                    CreateInternal(childPlayable, view.UIElementCollection);
                }
            }

            return view;
        }

        private IPlayableView CreatePlayableViewInternal(IPlayable playable, UIElementCollection rootContainer)
        {
            if (playable == null)
            {
                throw new ArgumentNullException("playable");
            }

            if (rootContainer == null)
            {
                throw new ArgumentNullException("rootContainer");
            }

            // Picks the first export whose PlayableName equals the playable's by exact comparison;
            // if several match, list order decides.
            var viewFactory = AvailableViews.FirstOrDefault(v => v.Metadata.PlayableName == playable.PlayableName);
            var viewFactoryContext = viewFactory.CreateExport();            
            var view = viewFactoryContext.Value;

            view.Playable = playable;

            viewFactoryContext.Dispose();

            return view;
        }        
    }
}
