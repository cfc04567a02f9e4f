using System;
using System.Windows;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Enables the possibility of resolving the concurrency-issue of MediaElements - imagine having two MediaElements
    ///     but only one of them may be playing exposed video content at a time. 
    /// </summary>
    public interface IMediaElementConcurrencyResolver
    {
        #region Properties and fields

        /// <summary>
        ///     Specifies the root element that contains the media elements being resolved.
        /// </summary>
        UIElement RootUiElement { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Hands the resolved Uri to onCompleted rather than returning it.
        /// </summary>
        void SolveConcurrency(Uri uri, Action<Uri> onCompleted);
        #endregion
    }
}
