using System;
using System.Collections.Generic;
using QuaraFen.Shared.Contracts;
using System.Windows;
using System.Windows.Controls;

namespace QuaraFen.Player.Services
{
    /// <summary>
    /// Pre-opens a media URI in two hidden MediaElements once, and queues every caller for the same
    /// URI until that first open finishes or fails.
    /// </summary>
    public class MediaElementConcurrencyResolver : IMediaElementConcurrencyResolver
    {
        public MediaElementConcurrencyResolver()
        {

        }

        /// <summary>
        /// A null value means the URI is already done; a missing key means it has not been seen.
        /// All use must stay on the UI thread because the dictionary is not locked.
        /// </summary>
        Dictionary<String, ResolveData> resolvedUris = new Dictionary<string, ResolveData>();

        public UIElement RootUiElement { get; set; }
        public void SolveConcurrency(Uri uri, Action<Uri> onCompleted)
        {
            // Checked before the lookup, so a null callback throws even for a URI that is already
            // done.
            if (onCompleted == null)
            {
                throw new ArgumentNullException("onCompleted");
            }
            ResolveData resolveData;

            if (resolvedUris.TryGetValue(uri.ToString(), out resolveData))
            {
                //In this case we've started resolving this before;
                
                //check to see if we completed the resolve, the resolveData is null if we are done
                if (resolveData != null)
                {
                    //if we haven't completed the resolve, then attach a handler to the OnCompleted event, and wait for it to finish
                    resolveData.OnCompleted += onCompleted;
                }
                else
                {
                    //we are done already. so just "execute" the delegate without resolving again
                    onCompleted.Invoke(uri);
                }
            }
            else
            {
                //this is the first time we see this uri, so we'll resolve it
                SolveConcurrencyInternal(uri, onCompleted);
            }
        }

        private void SolveConcurrencyInternal(Uri uri, Action<Uri> onCompleted)
        {
            var data = new ResolveData()
            {
                Uri = uri,
                OnCompleted = onCompleted
            };

            //register our uri as not finished attempting to resolve first
            resolvedUris.Add(uri.ToString(), data);

            var mediaElement1 = new MediaElement();
            var mediaElement2 = new MediaElement();

            AddElement(mediaElement1);
            AddElement(mediaElement2);
            HideElement(mediaElement1);
            HideElement(mediaElement2);


            Action<Object, RoutedEventArgs> mediaOpened = null;
            Action<Object, ExceptionRoutedEventArgs> mediaFailed = null;

            // Either element may open or fail, and both may fire; IsDone makes the first event win
            // and the rest no-ops.
            Action completed = () =>
            {
                if (data.IsDone)
                {
                    return;
                }
                data.IsDone = true;
                //detach handlers when done.
                mediaElement1.MediaOpened -= new RoutedEventHandler(mediaOpened); 
                mediaElement1.MediaFailed -= new EventHandler<ExceptionRoutedEventArgs>(mediaFailed);
                mediaElement2.MediaOpened -= new RoutedEventHandler(mediaOpened);
                mediaElement2.MediaFailed -= new EventHandler<ExceptionRoutedEventArgs>(mediaFailed);

				try
				{
					mediaElement1.Source = null;
					mediaElement2.Source = null;

					mediaElement1.Close();
					mediaElement2.Close();
				}
				catch { }


                RemoveElement(mediaElement1);
                RemoveElement(mediaElement2);

                // Null marks the URI as done for later calls; it must be set before invoking the
                // callbacks so that a callback asking again gets an immediate call.
                resolvedUris[uri.ToString()] = null; //set this guy to null once we are done with this.

                // Invokes every callback attached while the open was pending, in the order they
                // were added.
                data.OnCompleted.Invoke(uri); //execute whatever handlers are attached.
            };

            mediaOpened = (s, e) =>
            {

                completed();
            };

            mediaFailed = (s, e) =>
            {


                completed();
            };

            // Manual mode lets Pause() open the source without starting playback.
            mediaElement1.LoadedBehavior = MediaState.Manual;
            mediaElement1.MediaOpened += new RoutedEventHandler(mediaOpened);
            mediaElement1.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(mediaFailed);

            mediaElement2.LoadedBehavior = MediaState.Manual;
            mediaElement2.MediaOpened += new RoutedEventHandler(mediaOpened);
            mediaElement2.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(mediaFailed);


            mediaElement1.Source = uri;
            mediaElement1.Pause();

            mediaElement2.Source = uri;
            mediaElement2.Pause();
        }

        private void HideElement(MediaElement mediaElement)
        {
            //shrink this guy down to zero pixels, so he isn't seen, but is visible so that he 
            //will go through the rendering process.
            var scaleTransform = new System.Windows.Media.ScaleTransform();
            scaleTransform.ScaleX = scaleTransform.ScaleY = 0.0;

            mediaElement.RenderTransform = scaleTransform;
        }
        private void AddElement(MediaElement mediaElement)
        {
            // RootUiElement must be set to a Panel before the first call, otherwise the cast
            // throws.
            var panel = (Panel)RootUiElement;
            panel.Children.Add(mediaElement);
        }

        private void RemoveElement(MediaElement mediaElement)
        {
            var panel = (Panel)this.RootUiElement;
            panel.Children.Remove(mediaElement);
        }

        private class ResolveData
        {
            public Uri Uri;
            public Action<Uri> OnCompleted;
            public bool IsDone = false;
        }
    }
}
