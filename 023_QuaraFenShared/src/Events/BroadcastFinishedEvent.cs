/*
 * Defines a composite presentation event with an empty payload that signals a finished broadcast.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace QuaraFen.Shared.Events
{
	public class BroadcastFinishedEvent : CompositePresentationEvent<BroadcastFinishedEventArgument>
	{
	}

	public class BroadcastFinishedEventArgument
	{
	}
}
