/*
 * Registers this module's services with the Unity container when the module is initialised: one
 * unnamed IPlayableViewFactory mapping, plus named ITransitionApplicator mappings that each close
 * ShaderTransitionApplicator over one effect type. Every registration uses a
 * ContainerControlledLifetimeManager, so each mapping's instance is built on its first resolve and
 * that same instance is returned afterwards. Nothing is constructed here; construction waits until
 * a caller resolves an interface, by name for the transitions. The constructor's container is the
 * only state, and Initialize must run before anything resolves these interfaces from it.
 */
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Ui.Transitions;

namespace QuaraFen.Shared.Ui.ModuleDefinitions
{
    /// <summary>
    /// Module entry point for the composite framework; it keeps the container it is constructed
    /// with and does all its work in Initialize.
    /// </summary>
    public class Module : IModule
    {
        /// <summary>
        /// Initialize writes into this container, so the mappings are visible to every consumer
        /// resolving from this same container.
        /// </summary>
        IUnityContainer container;

        public Module(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Records mappings only and creates no objects, so the first resolve of each name pays the
        /// cost of building that applicator and its effect.
        /// </summary>
        public void Initialize()
        {
            // Resolving IPlayableViewFactory builds PlayableViewFactory once and injects this
            // container into its constructor, which then runs its MEF composition; later resolves
            // reuse that instance and its composed view list.
            this.container.RegisterType<IPlayableViewFactory, Ui.ViewFactory.PlayableViewFactory>(new ContainerControlledLifetimeManager());

            // The string is the key callers pass when resolving:
            // Resolve<ITransitionApplicator>("BandedSwirl") yields the applicator closed over
            // BandedSwirlTransitionEffect, and a second resolve with that name returns the same
            // object. Each line gets its own lifetime manager, so every name holds a separate
            // instance under one interface.
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.BandedSwirlTransitionEffect>>("BandedSwirl", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.BlindsTransitionEffect>>("Blinds", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.BloodTransitionEffect>>("Blood", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.CircleRevealTransitionEffect>>("CircleReveal", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.CircleStretchTransitionEffect>>("CircleStretch", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.CircularBlurTransitionEffect>>("CircularBlur", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.CloudRevealTransitionEffect>>("CloudReveal", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.CrumbleTransitionEffect>>("Crumble", new ContainerControlledLifetimeManager());
            // Keys are matched as exact strings, so this entry is reached only with "Disolve"
            // spelled as written here.
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.DisolveTransitionEffect>>("Disolve", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.DropFadeTransitionEffect>>("DropFade", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.FadeTransitionEffect>>("Fade", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.LeastBrightTransitionEffect>>("LeastBright", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.LineRevealTransitionEffect>>("LineReveal", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.MostBrightTransitionEffect>>("MostBright", new ContainerControlledLifetimeManager());
            // PixelateIn, PixelateOut and Pixelate are three registrations with three distinct
            // effect types, so each resolves to its own instance.
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.PixelateInTransitionEffect>>("PixelateIn", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.PixelateOutTransitionEffect>>("PixelateOut", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.PixelateTransitionEffect>>("Pixelate", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.RadialBlurTransitionEffect>>("RadialBlur", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.RadialWiggleTransitionEffect>>("RadialWiggle", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.RandomCircleRevealTransitionEffect>>("RandomCircleReveal", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.RippleTransitionEffect>>("Ripple", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.RotateCrumbleTransitionEffect>>("RotateCrumble", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.SaturateTransitionEffect>>("Saturate", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.ShrinkTransitionEffect>>("Shrink", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.SlideInTransitionEffect>>("SlideIn", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.SmoothSwirlGridTransitionEffect>>("SmoothSwirlGrid", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.SwirlGridTransitionEffect>>("SwirlGrid", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.SwirlTransitionEffect>>("Swirl", new ContainerControlledLifetimeManager());
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.WaterTransitionEffect>>("Water", new ContainerControlledLifetimeManager());
            // Adding a transition means one more line of this form with its own effect type and
            // name.
            this.container.RegisterType<ITransitionApplicator, ShaderTransitionApplicator<TransitionEffects.WaveTransitionEffect>>("Wave", new ContainerControlledLifetimeManager());
        }
    }
}
