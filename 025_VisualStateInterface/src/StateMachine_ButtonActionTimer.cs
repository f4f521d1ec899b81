/*
 * Expiry handler for the one-shot action timers created by the ButtonActionTimer callback. It
 * queues the timed event for the next Process run, disposes its timer and removes the instance's
 * entry from m_clRunningActionTimerTriggers.
 */
using System;

namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Button Action Timer

		private void OnButtonActionTimerExpired(object clTimerTriggerAsObject)
		{
			ActionTimerTrigger clActionTimerTrigger;
			string strErrorMessage;


			try
			{
				if (clTimerTriggerAsObject.GetType() == typeof(ActionTimerTrigger))
				{
					clActionTimerTrigger = (ActionTimerTrigger)clTimerTriggerAsObject;

					// queue event
					AddEvent(clActionTimerTrigger.clEvent);

					// dispose timer
					if (clActionTimerTrigger.clTimer != null)
					{
						// The event is queued before cleanup, so it is still delivered even if
						// removing the dictionary entry fails and is reported as an error.
						clActionTimerTrigger.clTimer.Dispose();
						clActionTimerTrigger.clTimer = null;
					}

					// remove from trigger dictionary
					if (m_clRunningActionTimerTriggers.Remove(clActionTimerTrigger.clEvent.bInstance) == false)
					{
						// for safety reason: throw exception to avoid another crash after dictionary is filled again
						throw new Exceptions.VisualStateInterfaceException("Instance: " + clActionTimerTrigger.clEvent.bInstance + " could not be removed from the dictionary: m_clRunningActionTimerTriggers");
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Unknown timer trigger type: " + clTimerTriggerAsObject.ToString());
			}
			catch (Exception clException)
			{
				strErrorMessage = "OnButtonActionTimerExpired() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
	}
}
