/*
 * Events client contract that fetches all events, or one by id, from a chosen data source. Results
 * arrive through a callback with a response status, and an event is incremented by an unsigned
 * step count.
 */
using GooglePlayGames.BasicApi.Events;
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

		void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
