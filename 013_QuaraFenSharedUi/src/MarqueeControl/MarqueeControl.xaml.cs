/*
 * Scrolls the hosted content across a clipped canvas in one of four directions, or shows it
 * centred, by animating an axis of a transform on ContentCtrl with a storyboard that repeats
 * forever. Size changes, a new content, direction or speed, and Resume after a stop all lead to
 * UpdateMarqueeData, which resizes and clips the canvas and then rebuilds the storyboard. A
 * rebuild keeps the fraction of the cycle already played, so the content does not jump back to its
 * start. isPlaying, isStopped and lastKnownPosition are shared by Play, Pause, Stop, Position and
 * the rebuild path to decide whether the new storyboard runs or waits paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Ui.Helper;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
namespace QuaraFen.Shared.Ui.MarqueeControl
{
    /// <summary>
    /// Interaction logic for MarqueeControl.xaml
    /// </summary>
    public partial class MarqueeControl : UserControl
    {
        /// <summary>
        /// Replaced on each ReCreateStoryboard, while the same doubleAnimation instance moves from
        /// one storyboard to the next.
        /// </summary>
        private Storyboard storyboard;
        private DoubleAnimation doubleAnimation;
        private RectangleGeometry rectangleGeometry;

        private ScrollDirection marqueeType;

        /// <summary>
        /// Offset added to the seek target on each rebuild; a negative value becomes the
        /// storyboard's BeginTime instead.
        /// </summary>
        private TimeSpan lastKnownPosition;
        private bool isPlaying;
        /// <summary>
        /// True while the current storyboard has not been begun, so Resume must rebuild rather than
        /// resume it.
        /// </summary>
        private bool isStopped;
        private double speed;
        private double scaleFactor;
        private bool isPreview;
        /// <summary>
        /// The direction passed in replaces the RightToLeft default. The size handlers are attached
        /// before the first storyboard exists, and each one rebuilds it.
        /// </summary>
        public MarqueeControl(ScrollDirection type)
        {
            doubleAnimation = new DoubleAnimation();
            rectangleGeometry = new RectangleGeometry();
            marqueeType = ScrollDirection.RightToLeft;

            lastKnownPosition = TimeSpan.Zero;
            isStopped = true;
            speed = 1;

            marqueeType = type;
            InitializeComponent();

            SizeChanged += (s, e) => UpdateMarqueeData();
            ContentCtrl.SizeChanged += ContentCtrl_SizeChanged;

            ReCreateStoryboard();
        }

        private void ContentCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Needs to be in C# so we can calculate actual width/height and only then update the center point
            ContentScaleTransform.CenterX = ContentCtrl.ActualWidth / 2;
            ContentScaleTransform.CenterY = ContentCtrl.ActualHeight / 2;
            UpdateMarqueeData();
        }

        /// <summary>
        /// Saves the transform offsets before Stop and writes them back afterwards, so stopping the
        /// old storyboard does not snap the content to another place. The shared animation is taken
        /// out of the old storyboard before it is added to the new one.
        /// </summary>
        private void ReCreateStoryboard()
        {
            if (storyboard != null)
            {
                double x = translateTransform.X;
                double y = translateTransform.Y;
                storyboard.Stop();
                storyboard.Children.Remove(doubleAnimation);
                translateTransform.X = x;
                translateTransform.Y = y;
            }

            storyboard = new Storyboard();
            isStopped = true;

            doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            storyboard.Children.Add(doubleAnimation);
            Storyboard.SetTarget(doubleAnimation, ContentCtrl);
        }

        public ScrollDirection ScrollDirection
        {
            set
            {
                marqueeType = value;
                UpdateMarqueeData();
            }
            get
            {
                return marqueeType;
            }
        }

        public double Speed
        {
            set
            {
                // The 0.1 floor keeps 1 / speed at 10 or below and avoids dividing by zero; a
                // value of 0 therefore makes every duration ten times longer.
                speed = Math.Max(0.1, value);
                UpdateMarqueeData();
            }
            get { return speed; }
        }

        // Determines the animation's speed
        public TimeSpan GetNaturalDurationFromSize(Size size)
        {
            // Example: a base duration of 10 s at speed 2 gives 5 s.
            return TimeSpan.FromMilliseconds(GetDurationFromSize(size).TotalMilliseconds * (1 / speed));
        }

        // Determines the duration of the animation (how long it takes the content to reach the end of the screen)
        public TimeSpan GetDurationFromSize(Size size)
        {
            // Measuring with unbounded space gives the content's natural size, not a size limited
            // by the canvas.
            ContentCtrl.Measure(new Size(Double.MaxValue, Double.MaxValue));

            Size visualSize = size;
            Size contentSize = ContentCtrl.DesiredSize;

            int pixelsPerSecond = 100;
            switch (marqueeType)
            {
                case ScrollDirection.LeftToRight:
                case ScrollDirection.RightToLeft:
                    {
                        // The full path is the visible length plus the content length, at 10 ms
                        // per pixel, which is 100 pixels per second. Example: width 800 plus
                        // content 200 gives 1000 × 10 = 10000 ms.
                        return TimeSpan.FromMilliseconds((visualSize.Width + contentSize.Width) * (pixelsPerSecond / 10.0));
                    }
                case ScrollDirection.TopToBottom:
                case ScrollDirection.BottomToTop:
                    {
                        return TimeSpan.FromMilliseconds((visualSize.Height + contentSize.Height) * (pixelsPerSecond / 10.0));
                    }
                default:
                    // Reached by Center and any other value.
                    return TimeSpan.FromSeconds(5);
            }
        }

        // Calculates animation's duration
        private TimeSpan Duration
        {
            get
            {
                // Measures the whole control with unbounded space, so DesiredSize is used and not
                // ActualWidth or ActualHeight.
                this.Measure(new Size(Double.MaxValue, Double.MaxValue));
                return GetDurationFromSize(this.DesiredSize);
            }
        }

        // Gets or sets the current position of the animation.
        public TimeSpan Position
        {
            get
            {
                // When not playing, the cached value is returned. A read while playing returns
                // the storyboard clock without changing the cache.
                if (!isPlaying)
                {
                    return lastKnownPosition;
                }
                else
                {
                    return storyboard.GetCurrentTime();
                }
            }
            // While playing, the cache is left as it is and only the storyboard moves. A negative
            // value seeks to zero, but when not playing the negative value is still cached, and
            // SetMarqueeTime later turns it into a start delay.
            set
            {
                if (!isPlaying)
                {
                    lastKnownPosition = value;
                }
                storyboard.Seek((value < TimeSpan.Zero) ? TimeSpan.Zero : value);
            }
        }

        public void Play()
        {
            Resume();
        }

        public void Pause()
        {
            // isStopped is left false, so a later Resume continues this storyboard instead of
            // rebuilding it.
            isPlaying = false;
            storyboard.Pause();
        }

        public void Resume()
        {
            isPlaying = true;
            if (isStopped)
            {
                // The rebuild begins the storyboard and, since isPlaying is already true, leaves
                // it running.
                UpdateMarqueeData();
            }
            else
            {
                storyboard.Resume();
            }
        }

        public void Stop()
        {
            // Only a playing marquee is stopped; a paused one keeps its paused storyboard and its
            // isStopped state.
            if (!isPlaying)
            {
                return;
            }
            else
            {
                isPlaying = false;
                isStopped = true;
                storyboard.Stop();
            }
        }

        public double ScaleFactor
        {
            get { return scaleFactor; }
            set
            {
                scaleFactor = value;
                // The centre of this transform is set in ContentCtrl_SizeChanged, so the content
                // scales around its own middle.
                ContentScaleTransform.ScaleX = scaleFactor;
                ContentScaleTransform.ScaleY = scaleFactor;
            }
        }

        /// <summary>
        /// A new content is placed in ContentCtrl and the animation is rebuilt for its size.
        /// </summary>
        public static readonly DependencyProperty MarqueeContentProperty =
            DependencyProperty.Register("MarqueeContent", typeof(UserControl), typeof(MarqueeControl),
            new PropertyMetadata(null, OnTheMarqueeContentChanged));

        public static readonly DependencyProperty MarqueeHeightProperty =
            DependencyProperty.Register("MarqueeHeight", typeof(double), typeof(MarqueeControl), new PropertyMetadata(10.0, OnTheMarqueeHeightChanged));

        public static readonly DependencyProperty MarqueeWidthProperty =
            DependencyProperty.Register("MarqueeWidth", typeof(double), typeof(MarqueeControl), new PropertyMetadata(10.0, OnTheMarqueeWidthChanged));

        public static readonly DependencyProperty MarqueeBackgroundProperty =
            DependencyProperty.Register("MarqueeBackground", typeof(Brush), typeof(MarqueeControl),
            new PropertyMetadata(new SolidColorBrush(Colors.Red), OnTheMarqueeBackgroundChanged));

        public UIElement MarqueeContent
        {
            get { return (UIElement)GetValue(MarqueeContentProperty); }
            set { SetValue(MarqueeContentProperty, value); }
        }

        public double MarqueeHeight
        {
            get { return (double)GetValue(MarqueeHeightProperty); }
            set { SetValue(MarqueeHeightProperty, value); }
        }

        public double MarqueeWidth
        {
            get { return (double)GetValue(MarqueeWidthProperty); }
            set { SetValue(MarqueeWidthProperty, value); }
        }

        public Brush MarqueeBackground
        {
            get { return (Brush)GetValue(MarqueeBackgroundProperty); }
            set { SetValue(MarqueeBackgroundProperty, value); }
        }

        /// <summary>
        /// Colours both the control and the canvas that the clip covers.
        /// </summary>
        private static void OnTheMarqueeBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MarqueeControl).Background = (Brush)args.NewValue;
            (sender as MarqueeControl).MainCanvas.Background = (Brush)args.NewValue;
        }

        /// <summary>
        /// Width and height are copied to the control and the canvas together, so the canvas size
        /// that UpdateMainCanvas compares stays in step.
        /// </summary>
        private static void OnTheMarqueeWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MarqueeControl).Width = Convert.ToDouble(args.NewValue);
            (sender as MarqueeControl).MainCanvas.Width = Convert.ToDouble(args.NewValue);
        }

        private static void OnTheMarqueeHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MarqueeControl).Height = Convert.ToDouble(args.NewValue);
            (sender as MarqueeControl).MainCanvas.Height = Convert.ToDouble(args.NewValue);
        }

        private static void OnTheMarqueeContentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var marqueeSender = sender as MarqueeControl;
            marqueeSender.ContentCtrl.Content = (UserControl)args.NewValue;
            marqueeSender.UpdateMarqueeData();
        }

        internal void UpdateMarqueeData()
        {
            // The canvas is resized first because the animation bounds and centring read
            // MainCanvas.Width and Height.
            UpdateMainCanvas();
            UpdateMarqueeAnimation();
        }

        private void UpdateMarqueeAnimation()
        {
            // Skips the rebuild while the canvas or the control has zero area, for example before
            // the first layout pass.
            if (MainCanvas.Width * MainCanvas.Height == 0 || ActualHeight * ActualWidth == 0)
            {
                return;
            }

            // Read before ReCreateStoryboard, which stops and discards the clock this value comes
            // from.
            double time = GetAnimationProgress();

            ReCreateStoryboard();

            // Offset that centres the content on the other axis. Example: canvas 800 and content
            // 200 give 400 − 100 = 300.
            double centerX = (MainCanvas.Width / 2.0) - (ContentCtrl.ActualWidth / 2.0);
            double centerY = (MainCanvas.Height / 2.0) - (ContentCtrl.ActualHeight / 2.0);

            // Path to the first child of ContentCtrl's RenderTransform group; the X or Y suffix
            // selects which axis is animated.
            string ttPropertyBase = "(UIElement.RenderTransform).(TransformGroup.Children)[0].";
            string XPropertyName = "(TranslateTransform.X)";
            string YPropertyName = "(TranslateTransform.Y)";

            string curProp = ttPropertyBase;

            // Reset to the origin so that only the non-scrolling axis is offset, by the branches
            // below.
            Canvas.SetLeft(ContentCtrl, 0);
            Canvas.SetTop(ContentCtrl, 0);
            // Preview shows the content still and centred. It returns before SetMarqueeTime, so
            // the new storyboard is never begun and isStopped stays true.
            if( IsPreview) {                
                Canvas.SetLeft(ContentCtrl, centerX);
                Canvas.SetTop(ContentCtrl, centerY);
                translateTransform.X = 0;
                translateTransform.Y = 0;
              
                curProp = "";
                return;                
            }
            switch (marqueeType)
            {
                case ScrollDirection.Center:
                    {
                        Canvas.SetLeft(ContentCtrl, centerX);
                        Canvas.SetTop(ContentCtrl, centerY);
                        translateTransform.X = 0;
                        translateTransform.Y = 0;
                        curProp = "";
                        return;
                    }
                case ScrollDirection.LeftToRight:
                    {
                        Canvas.SetTop(ContentCtrl, centerY);
                        translateTransform.Y = 0;

                        // Starts fully hidden to the left and ends just past the right edge.
                        // Example: content 200 and canvas 800 animate X from −200 to 800.
                        doubleAnimation.From = -ContentCtrl.ActualWidth;
                        doubleAnimation.To = MainCanvas.Width;
                        curProp += XPropertyName;
                    }
                    break;
                case ScrollDirection.RightToLeft:
                    {
                        Canvas.SetTop(ContentCtrl, centerY);
                        translateTransform.Y = 0;

                        doubleAnimation.From = MainCanvas.Width;
                        doubleAnimation.To = -ContentCtrl.ActualWidth;
                        curProp += XPropertyName;
                    }
                    break;
                case ScrollDirection.TopToBottom:
                    {
                        Canvas.SetLeft(ContentCtrl, centerX);
                        translateTransform.X = 0;

                        doubleAnimation.From = -ContentCtrl.ActualHeight;
                        doubleAnimation.To = MainCanvas.Height;
                        curProp += YPropertyName;
                    }
                    break;
                case ScrollDirection.BottomToTop:
                    {
                        Canvas.SetLeft(ContentCtrl, centerX);
                        translateTransform.X = 0;

                        doubleAnimation.From = MainCanvas.Height;
                        doubleAnimation.To = -ContentCtrl.ActualHeight;
                        curProp += YPropertyName;
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(curProp))
            {
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(curProp));
            }
            // Duration is based on the measured size of the whole control divided by speed, not on
            // the From/To distance.
            doubleAnimation.Duration = new Duration(NaturalDuration);
            // Restarts the new storyboard at the progress fraction saved before the rebuild.
            SetMarqueeTime(time);
        }

        public TimeSpan NaturalDuration
        {
            get { return TimeSpan.FromMilliseconds(Duration.TotalMilliseconds * (1 / speed)); }
        }

        private void UpdateMainCanvas()
        {
            // Nothing changes when the canvas already matches the control or the control has no
            // area yet.
            if ((MainCanvas.Width == ActualWidth && MainCanvas.Height == ActualHeight) ||
                ActualHeight * ActualWidth == 0)
            {
                //nothing to do
                return;
            }

            MainCanvas.Width = ActualWidth;
            MainCanvas.Height = ActualHeight;

            if (ScrollDirection == ScrollDirection.TopToBottom ||
                ScrollDirection == ScrollDirection.BottomToTop)
            {
                // For vertical scrolling the content is held to the canvas width so it grows in
                // height instead, and the layout update refreshes ActualHeight before it is used
                // for From and To.
                ContentCtrl.MaxWidth = MainCanvas.Width;
                (ContentCtrl.Content as FrameworkElement).Width = MainCanvas.Width;
                ContentCtrl.UpdateLayout();
            }

            // The clip hides content outside the canvas while it enters and leaves.
            rectangleGeometry.Rect = new Rect(new Point(0, 0), new Size(MainCanvas.Width, MainCanvas.Height));
            MainCanvas.Clip = rectangleGeometry;
        }

        private void SetMarqueeTime(double t)
        {
            // The storyboard is begun before BeginTime and the seek are applied, and isStopped is
            // cleared so Resume will not rebuild again.
            storyboard.Begin();
            isStopped = !true;

            if (lastKnownPosition.TotalMilliseconds < 0)
            {
                storyboard.BeginTime = lastKnownPosition;
            }
            else
            {
                storyboard.BeginTime = null;
                // Seeks to the saved fraction of the new duration plus the cached offset. Example:
                // duration 10 s, t = 0.25 and offset 2 s give 4.5 s.
                storyboard.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(doubleAnimation.Duration.TimeSpan.TotalMilliseconds * t) + lastKnownPosition);
            }
            // When not playing, a rebuild shows the frame at the restored position without
            // advancing.
            if (!isPlaying)
            {
                storyboard.Pause();
            }
        }
        /// <summary>
        /// Fraction of the current cycle, from 0 up to but not including 1. It is 0 before any
        /// duration has been set, which happens on the first build. Because the storyboard repeats
        /// forever its clock keeps growing, so the modulo folds it back. Example: 25000 ms on a
        /// 10000 ms duration gives 2.5 % 1 = 0.5.
        /// </summary>
        private double GetAnimationProgress()
        {
            if (!doubleAnimation.Duration.HasTimeSpan)
            {
                return 0;
            }
            
            double currentTime = storyboard.GetCurrentTime().TotalMilliseconds;
            double duration = (doubleAnimation.Duration.HasTimeSpan) ?
                doubleAnimation.Duration.TimeSpan.TotalMilliseconds :
                NaturalDuration.TotalMilliseconds;
            return ((currentTime/duration)) % 1.0;
        }

        /// <summary>
        /// Setting this does not rebuild the marquee; the change takes effect on the next
        /// UpdateMarqueeData.
        /// </summary>
        public bool IsPreview
        {
            get
            {
                return isPreview;
            }
            set
            {
                isPreview = value;
            }
        }
    }
}
