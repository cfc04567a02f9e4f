/*
 * Declares payload classes and the Prism CompositePresentationEvent types that carry them through
 * the event aggregator. They cover campaign visibility, clipboard operations, confirmation and
 * error dialogs, navigation by string, file-system changes and file-copy progress. The payloads
 * are plain data holders, and any behaviour lives in publishers and subscribers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;

namespace QuaraFen.Shared.Events
{
    public class CampaignVisibilityChangedEventArgument
    {
        public bool IsVisible;
        public Playable.CampaignPlayable Campaign;
    }

    public class CampaignVisibilityChangedEvent : CompositePresentationEvent<CampaignVisibilityChangedEventArgument>
    {
    }

    public class ClipboardEventArgs
    {
        public enum ClipboardOperation { Peek, Push, Pop }

        public object ContainedObject;
        public ClipboardOperation Operation;

        public ClipboardEventArgs(object containedObject, ClipboardOperation operation)
        {
            ContainedObject = containedObject;
            Operation = operation;
        }
    }

    public class ClipboardEvent : CompositePresentationEvent<ClipboardEventArgs>
    {
    }

    public class Option
    {
        public string Text { get; set; }
        public bool Value { get; set; }
    }

    public class ConfirmationEventArgument
    {
        /// <summary>
        /// Options starts empty rather than null, so publishers can add entries without creating
        /// the list.
        /// </summary>
        public List<Option> Options = new List<Option>();
        /// <summary>
        /// ClosedAction hands the ConfirmationDialogResult back to the publisher, since publishing
        /// the event returns nothing.
        /// </summary>
        public Action<ConfirmationDialogResult> ClosedAction;
        /// <summary>
        /// Defaults to Yes and No combined with bitwise OR, so the button type is used as a set of
        /// flags.
        /// </summary>
        public ConfirmationDialogButtons Buttons = ConfirmationDialogButtons.Yes | ConfirmationDialogButtons.No;
        public string Title;
        public string ConfirmationText;
        public bool DisplayDontShowAgainCheckBox;
    }

    public class ConfirmationEvent : CompositePresentationEvent<ConfirmationEventArgument>
    {
    }

    public class ErrorEventArgument
    {
        public string Title;
        public string Text;
        public Action OkAction;
        public Action RetryAction;
    }

    public class ErrorEvent : CompositePresentationEvent<ErrorEventArgument>
    {
    }

    public class FileSystemModelChangedEvent :CompositePresentationEvent<object>
    {
    }

    public class NavigateToEvent : CompositePresentationEvent<string>
    {
    }

    public class FileCopyProgressEvent : CompositePresentationEvent<ProgressEventArgument>
    {
    }

    public class ShowFileCopyProgressEvent : CompositePresentationEvent<object>
    {
    }
}
