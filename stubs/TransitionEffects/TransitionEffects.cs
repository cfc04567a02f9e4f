// Stand-in for the WPF transition-effects library: the shader effects that 013 registers its
// transitions with, by name. They carry no pixel shader (the library's shaders are not here), so
// WPF draws the element unchanged: a renderer that can't be had.
using System.Windows.Media.Effects;

namespace TransitionEffects
{
    public abstract class TransitionEffect : ShaderEffect
    {
    }

    public class BandedSwirlTransitionEffect : TransitionEffect { }
    public class BlindsTransitionEffect : TransitionEffect { }
    public class BloodTransitionEffect : TransitionEffect { }
    public class CircleRevealTransitionEffect : TransitionEffect { }
    public class CircleStretchTransitionEffect : TransitionEffect { }
    public class CircularBlurTransitionEffect : TransitionEffect { }
    public class CloudRevealTransitionEffect : TransitionEffect { }
    public class CrumbleTransitionEffect : TransitionEffect { }
    public class DisolveTransitionEffect : TransitionEffect { }
    public class DropFadeTransitionEffect : TransitionEffect { }
    public class FadeTransitionEffect : TransitionEffect { }
    public class LeastBrightTransitionEffect : TransitionEffect { }
    public class LineRevealTransitionEffect : TransitionEffect { }
    public class MostBrightTransitionEffect : TransitionEffect { }
    public class PixelateInTransitionEffect : TransitionEffect { }
    public class PixelateOutTransitionEffect : TransitionEffect { }
    public class PixelateTransitionEffect : TransitionEffect { }
    public class RadialBlurTransitionEffect : TransitionEffect { }
    public class RadialWiggleTransitionEffect : TransitionEffect { }
    public class RandomCircleRevealTransitionEffect : TransitionEffect { }
    public class RippleTransitionEffect : TransitionEffect { }
    public class RotateCrumbleTransitionEffect : TransitionEffect { }
    public class SaturateTransitionEffect : TransitionEffect { }
    public class ShrinkTransitionEffect : TransitionEffect { }
    public class SlideInTransitionEffect : TransitionEffect { }
    public class SmoothSwirlGridTransitionEffect : TransitionEffect { }
    public class SwirlGridTransitionEffect : TransitionEffect { }
    public class SwirlTransitionEffect : TransitionEffect { }
    public class WaterTransitionEffect : TransitionEffect { }
    public class WaveTransitionEffect : TransitionEffect { }
}
