/*
 * Bridges .NET event subscriptions to a COM connection point. Each add_ method advises a new sink
 * helper on the source object's connection point and lists it. Each remove_ method finds the
 * listed helper that holds the given delegate and unadvises it. All add_ and remove_ methods here
 * share one connection point and one helper list; Init creates both on the first add, and both are
 * dropped when the last listed helper is removed, so the next add looks the connection point up
 * again. Each helper carries the cookie returned by Advise and one delegate for one event. The
 * container must be supplied to the constructor before any add, and every add and remove runs
 * under a Monitor lock on this instance so the shared state changes one caller at a time.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace CWrapperSMInteractionUnitLib
{
	internal sealed partial class _IStateMachineInteractionUnitEvents_EventProvider : _IStateMachineInteractionUnitEvents_Event, IDisposable
	{
		/// <summary>
		/// The source object seen as a connection point container. The constructor sets it once,
		/// and only Init reads it, so it must be non-null before the first add.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Sink helpers that are currently advised, one per successful add call, in the order they
		/// were added. Helpers for different events sit in this same list. It is null until the
		/// first add and again after the last helper is removed, which is why every remove checks
		/// it for null first.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// The connection point for the event interface. Null means no subscription is active and
		/// tells the next add to run Init. It is set and cleared together with the helper list.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point for the event interface and starts an empty helper list.
		/// It is reached only from an add method, while the lock is held and m_ConnectionPoint is
		/// null, so it never replaces a list that still holds advised helpers.
		/// </summary>
		private void Init()
		{
			IConnectionPoint ppCP = null;
			// Sixteen bytes of the event interface ID, in the layout the Guid(byte[]) constructor
			// expects. The array must stay exactly 16 long, or that constructor throws.
			byte[] b = new byte[16]
			{
				19, 50, 129, 192, 27, 207, 212, 75, 163, 5,
				225, 30, 178, 10, 209, 241
			};
			Guid riid = new Guid(b);
			// FindConnectionPoint takes the ID by reference. If the source does not support this
			// interface, the call fails here, before any field is assigned, so the provider stays
			// unsubscribed.
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
			m_ConnectionPoint = (IConnectionPoint)ppCP;
			// A fresh list is created on every Init, so helpers from an earlier subscription cycle
			// never carry over into a new one.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Subscribes param0 to the Vs_DeleteSceneValues event by advising a new sink helper on the
		/// shared connection point. Each call advises separately, so adding the same delegate twice
		/// yields two helpers with two cookies, and one remove takes away only one of them.
		/// </summary>
		public void add_Vs_DeleteSceneValues(_IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler param0)
		{
			// Locks on this instance. Every add and remove in this class takes the same lock, so
			// Init, Advise and the list update run as one step relative to the other add and
			// remove methods.
			Monitor.Enter(this);
			try
			{
				// This is lazy set-up: the first add, or the first add after the list was emptied,
				// looks up the connection point, and later adds reuse it.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// A new helper is created for each subscription. Only the one delegate field set
				// below is non-null, and remove relies on that field to tell which event a helper
				// serves.
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				// Advise registers the helper with the source and returns the cookie that Unadvise
				// needs later. If Advise throws, the finally block still releases the lock and the
				// helper is never listed, but a connection point that Init fetched in this same
				// call stays in place.
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				// Storing the cookie on the helper is what later lets remove unregister this exact
				// subscription and no other.
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_DeleteSceneValuesDelegate = param0;
				// The helper is listed only after Advise succeeds, so every entry in the list is
				// an advised helper with its cookie set.
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				// Exit runs in finally, so an exception from Init or Advise cannot leave the lock
				// held.
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unsubscribes param0 from Vs_DeleteSceneValues. It finds the first listed helper whose
		/// delegate for this event equals param0, removes that helper from the list and unadvises
		/// its cookie. A delegate that was never added, a null param0, or a call while no
		/// subscription is active leaves everything unchanged.
		/// </summary>
		public void remove_Vs_DeleteSceneValues(_IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				// The list is null before the first add and after the last removal, and in both
				// cases there is nothing to remove.
				if (m_aEventSinkHelpers != null)
				{
					// count is read once. It stays valid because the loop breaks right after its
					// single RemoveAt, so the loop never indexes past the shortened list.
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						// Helpers for other events have a null field here and are skipped.
						// Delegate Equals compares target and method, so a delegate built anew
						// from the same instance method still matches.
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_DeleteSceneValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_DeleteSceneValuesDelegate.Equals(param0))
						{
							continue;
						}
						// Only the first match is removed, at index num; the remaining helpers
						// keep their order.
						m_aEventSinkHelpers.RemoveAt(num);
						// Unadvise with the stored cookie tells the source to stop using this
						// helper as a sink.
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						// count is the size before removal, so count <= 1 means the list is now
						// empty. Example: with one helper for Vs_SetLedOn and one for
						// Vs_SetLedOff, the first removal sees count 2 and keeps the connection
						// point. Only the second removal sees count 1 and tears everything down.
						if (count <= 1)
						{
							// Releasing the runtime callable wrapper and nulling both fields
							// returns the provider to its initial state, so the next add runs Init
							// again.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						// While other helpers are still listed, the connection point is kept so
						// they can be unadvised later.
						break;
					}
				}
			}
			finally
			{
				// Released in finally so that an exception from Unadvise or ReleaseComObject
				// cannot leave the lock held.
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Follows the same subscription path as the other add methods, keyed to the
		/// Vs_IrAdaptButtonFunction delegate field. Example: with three helpers already listed,
		/// this call reuses the connection point, advises a fourth helper and appends it at index
		/// 3.
		/// </summary>
		public void add_Vs_IrAdaptButtonFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				// Skipped whenever any event of this provider already has a listed subscriber,
				// because all events use the one connection point.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptButtonFunctionDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes one Vs_IrAdaptButtonFunction subscription. Example: take the list [A for
		/// Vs_SetLedOn, B for Vs_IrAdaptButtonFunction holding param0]. Index 0 is skipped because
		/// its Vs_IrAdaptButtonFunction field is null, and index 1 matches and is removed and
		/// unadvised. Because count was 2, the connection point is kept.
		/// </summary>
		public void remove_Vs_IrAdaptButtonFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					// Read under the lock, so no other add or remove can change the list size
					// while this loop runs.
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptButtonFunctionDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptButtonFunctionDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							// Reached only when this removal has emptied the list, meaning helpers
							// for every other event were already removed by their own remove
							// calls.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for Vs_IrAdaptSceneFunction. A null param0 is still advised and listed,
		/// but no remove can later match it, because remove skips helpers whose field is null.
		/// </summary>
		public void add_Vs_IrAdaptSceneFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptSceneFunctionDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Searches from index 0 upward and stops at the first match. When the same delegate was
		/// added twice, the earlier helper is the one unadvised, and the later one stays advised
		/// until a second remove.
		/// </summary>
		public void remove_Vs_IrAdaptSceneFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptSceneFunctionDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrAdaptSceneFunctionDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_IrSetLockTimer subscription under the shared lock. Example: on a fresh
		/// provider m_ConnectionPoint is null, so Init runs and the list starts empty. Advise then
		/// returns a cookie, and the list ends with one helper.
		/// </summary>
		public void add_Vs_IrSetLockTimer(_IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrSetLockTimerDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the Vs_IrSetLockTimer subscription that holds param0. Example: if a single
		/// listed helper matches param0, count is 1. After RemoveAt and Unadvise, the connection
		/// point is released and both shared fields are set to null.
		/// </summary>
		public void remove_Vs_IrSetLockTimer(_IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrSetLockTimerDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrSetLockTimerDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Each call costs one Advise round trip to the source, even when the same delegate is
		/// already listed for Vs_LoadSceneValues, because nothing here checks for duplicates.
		/// </summary>
		public void add_Vs_LoadSceneValues(_IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_LoadSceneValuesDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Matching looks only at the Vs_LoadSceneValues field. A delegate that equals param0 but
		/// was added through another event's add method is not removed here.
		/// </summary>
		public void remove_Vs_LoadSceneValues(_IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_LoadSceneValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_LoadSceneValuesDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes to Vs_ReadAllSceneObjectValues. The helper's cookie and delegate are set
		/// after Advise returns and before the helper joins the list, all while the lock is held.
		/// </summary>
		public void add_Vs_ReadAllSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadAllSceneObjectValuesDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// If called before any add, or after every subscription was removed, this finds a null
		/// list and returns without calling the source.
		/// </summary>
		public void remove_Vs_ReadAllSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadAllSceneObjectValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadAllSceneObjectValuesDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Applies the add pattern to the Vs_ReadSelectiveSceneObjectValues field. If Init throws
		/// on a fresh provider, both shared fields stay null, and a later add tries the lookup
		/// again.
		/// </summary>
		public void add_Vs_ReadSelectiveSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadSelectiveSceneObjectValuesDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: take the list [X for Vs_ReadSelectiveSceneObjectValues holding d1, Y for the
		/// same event holding d2]. remove(d2) skips index 0 because d1 does not equal d2, then
		/// removes index 1. Because count was 2, the connection point stays for X.
		/// </summary>
		public void remove_Vs_ReadSelectiveSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadSelectiveSceneObjectValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReadSelectiveSceneObjectValuesDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Because the lock is on this instance, two threads adding Vs_ReloadSceneValues handlers
		/// at once cannot both see a null connection point and both run Init.
		/// </summary>
		public void add_Vs_ReloadSceneValues(_IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReloadSceneValuesDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises the first helper whose Vs_ReloadSceneValues delegate equals param0. If no
		/// helper matches, the loop runs to count, and the list and connection point stay as they
		/// were.
		/// </summary>
		public void remove_Vs_ReloadSceneValues(_IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReloadSceneValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ReloadSceneValuesDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a helper for Vs_ResetSceneUpdateFlags. The list grows by exactly one entry when the
		/// call succeeds and by none when Advise throws.
		/// </summary>
		public void add_Vs_ResetSceneUpdateFlags(_IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ResetSceneUpdateFlagsDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes at most one Vs_ResetSceneUpdateFlags subscription per call, so a delegate that
		/// was added n times needs n calls to be fully removed.
		/// </summary>
		public void remove_Vs_ResetSceneUpdateFlags(_IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ResetSceneUpdateFlagsDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ResetSceneUpdateFlagsDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes param0 to Vs_SetActuatorState. The cookie is stored on the helper before the
		/// helper is listed, so any helper a remove finds already holds its cookie.
		/// </summary>
		public void add_Vs_SetActuatorState(_IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetActuatorStateDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvise always goes to the connection point that advised the helper, because that field
		/// is replaced only by Init, which runs only after the list has been emptied and nulled.
		/// </summary>
		public void remove_Vs_SetActuatorState(_IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					// This is the number of helpers for all events, not only the
					// Vs_SetActuatorState ones, and the teardown test below depends on that total.
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetActuatorStateDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetActuatorStateDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for Vs_SetLedBrightness. Example: after an earlier cycle ended with the
		/// last remove, m_ConnectionPoint is null again, so this call repeats the
		/// FindConnectionPoint lookup and starts a new list.
		/// </summary>
		public void add_Vs_SetLedBrightness(_IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedBrightnessDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: if count is 1 and the single listed helper belongs to another event, the loop
		/// skips it and the connection point stays. Teardown happens only inside a match.
		/// </summary>
		public void remove_Vs_SetLedBrightness(_IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedBrightnessDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedBrightnessDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_SetLedOff handler. The helper carries no other delegate, so each handler of
		/// each event takes its own list entry and its own cookie.
		/// </summary>
		public void add_Vs_SetLedOff(_IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOffDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Finds and unadvises the Vs_SetLedOff helper that holds param0. The teardown test uses
		/// the list size across all events, not the number of Vs_SetLedOff handlers.
		/// </summary>
		public void remove_Vs_SetLedOff(_IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOffDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOffDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes to Vs_SetLedOn. Example: adding handlers h1 and then h2 gives helpers at
		/// indexes 0 and 1 with separate cookies, and either can be removed on its own.
		/// </summary>
		public void add_Vs_SetLedOn(_IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOnDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Breaks after the first match whether or not teardown happened, so at most one Unadvise
		/// is issued per call.
		/// </summary>
		public void remove_Vs_SetLedOn(_IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOnDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_SetLedOnDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_StoreSceneValues subscription. The steps run in order: lock, lazy Init,
		/// Advise, then listing. Listing before Advise would put a helper without a valid cookie
		/// into the list.
		/// </summary>
		public void add_Vs_StoreSceneValues(_IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_StoreSceneValuesDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// The helper is taken out of the list before Unadvise, and its cookie is read from the
		/// local variable, so removing it from the list does not affect the cookie that is passed.
		/// </summary>
		public void remove_Vs_StoreSceneValues(_IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_StoreSceneValuesDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_StoreSceneValuesDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes param0 to Vs_WriteObjectValue on the shared connection point. After the call,
		/// the new helper sits at the end of the list, at index Count - 1.
		/// </summary>
		public void add_Vs_WriteObjectValue(_IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_WriteObjectValueDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: with the list [P, Q, R] where Q matches, RemoveAt(1) leaves [P, R] and Q's
		/// cookie is unadvised. Because count 3 is above 1, nothing else changes.
		/// </summary>
		public void remove_Vs_WriteObjectValue(_IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_WriteObjectValueDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_WriteObjectValueDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a handler for Vs_ActuatorActionTimer. The lock is held across the Advise call, so
		/// other adds and removes on this provider wait until the source has answered.
		/// </summary>
		public void add_Vs_ActuatorActionTimer(_IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ActuatorActionTimerDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// A remove for a delegate that was never added for Vs_ActuatorActionTimer costs one pass
		/// over the whole list and makes no call to the source.
		/// </summary>
		public void remove_Vs_ActuatorActionTimer(_IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ActuatorActionTimerDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ActuatorActionTimerDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for Vs_ButtonActionTimer. If this is the first active subscription,
		/// Init creates the list that the helper is then added to.
		/// </summary>
		public void add_Vs_ButtonActionTimer(_IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ButtonActionTimerDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: with one helper for Vs_ButtonActionTimer and nothing else listed, removing it
		/// hits count 1 and releases the connection point. A following add for any event then
		/// starts again with Init.
		/// </summary>
		public void remove_Vs_ButtonActionTimer(_IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ButtonActionTimerDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_ButtonActionTimerDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_IrActionTimer handler. The null check runs inside the lock, so it sees the
		/// state left by the previous add or remove on this provider.
		/// </summary>
		public void add_Vs_IrActionTimer(_IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrActionTimerDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises the first helper that holds param0 for Vs_IrActionTimer. Helpers before it in
		/// the list are only read, never changed.
		/// </summary>
		public void remove_Vs_IrActionTimer(_IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrActionTimerDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_IrActionTimerDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes to Vs_bCheck2ndButton. The helper is created before Advise because Advise
		/// takes the sink object itself to register.
		/// </summary>
		public void add_Vs_bCheck2ndButton(_IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheck2ndButtonDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes one Vs_bCheck2ndButton subscription. If this was not the last helper, the
		/// remaining helpers keep their cookies and stay advised on the same connection point.
		/// </summary>
		public void remove_Vs_bCheck2ndButton(_IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheck2ndButtonDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheck2ndButtonDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds param0 for Vs_bCheckLogicFunction. The local cookie starts at 0 and is overwritten
		/// through Advise's out parameter before it is stored on the helper.
		/// </summary>
		public void add_Vs_bCheckLogicFunction(_IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckLogicFunctionDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Walks the list by index and casts each entry back to the helper type. Every entry is
		/// such a helper, because only the add methods put anything into the list.
		/// </summary>
		public void remove_Vs_bCheckLogicFunction(_IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckLogicFunctionDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckLogicFunctionDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes param0 to Vs_bCheckRemoteActivity. Providers built for two different source
		/// objects each hold their own container, connection point and list, so subscriptions on
		/// one never affect the other.
		/// </summary>
		public void add_Vs_bCheckRemoteActivity(_IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckRemoteActivityDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the Vs_bCheckRemoteActivity handler equal to param0. Both the teardown branch
		/// and the plain branch break, so control leaves the loop right after the first match
		/// either way.
		/// </summary>
		public void remove_Vs_bCheckRemoteActivity(_IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckRemoteActivityDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bCheckRemoteActivityDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_bGetActuatorState handler through one new helper and one Advise call.
		/// Registering the same handler on another event goes through that event's own add method
		/// and a separate helper.
		/// </summary>
		public void add_Vs_bGetActuatorState(_IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetActuatorStateDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: two adds of d give the list [h0 holding d, h1 holding d], both for
		/// Vs_bGetActuatorState. The first remove(d) takes h0 and leaves [h1]. A second remove(d)
		/// then sees count 1 and tears down.
		/// </summary>
		public void remove_Vs_bGetActuatorState(_IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetActuatorStateDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetActuatorStateDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for Vs_bGetButtonValue. The helper list and connection point it relies
		/// on are shared with every other event of this provider.
		/// </summary>
		public void add_Vs_bGetButtonValue(_IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetButtonValueDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unsubscribes param0 from Vs_bGetButtonValue. If the list still holds other helpers
		/// afterwards, the connection point reference is kept so those helpers can still be
		/// unadvised.
		/// </summary>
		public void remove_Vs_bGetButtonValue(_IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetButtonValueDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetButtonValueDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_bGetSceneNumber subscription. Example: on a provider with one Vs_SetLedOn
		/// helper, m_ConnectionPoint is non-null, so Init is skipped and the new helper lands at
		/// index 1.
		/// </summary>
		public void add_Vs_bGetSceneNumber(_IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetSceneNumberDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first Vs_bGetSceneNumber helper equal to param0. The search is linear, so
		/// its cost grows with the total number of helpers across all events.
		/// </summary>
		public void remove_Vs_bGetSceneNumber(_IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetSceneNumberDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bGetSceneNumberDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes param0 to Vs_bIrGetButtonFunction. Here only this method writes a helper's
		/// m_Vs_bIrGetButtonFunctionDelegate field, and only on a helper it has just created.
		/// </summary>
		public void add_Vs_bIrGetButtonFunction(_IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bIrGetButtonFunctionDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises one Vs_bIrGetButtonFunction subscription. The delegate field stays set on the
		/// removed helper; the helper simply stops being listed.
		/// </summary>
		public void remove_Vs_bIrGetButtonFunction(_IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bIrGetButtonFunctionDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bIrGetButtonFunctionDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_bReadObjectValue handler. Because of the lock, a concurrent remove sees either
		/// none of this add's work or all of it.
		/// </summary>
		public void add_Vs_bReadObjectValue(_IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bReadObjectValueDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Example: take the list [a, b, c] where only c holds param0 for Vs_bReadObjectValue.
		/// Indexes 0 and 1 are skipped, RemoveAt(2) leaves [a, b], and the connection point stays.
		/// </summary>
		public void remove_Vs_bReadObjectValue(_IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bReadObjectValueDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bReadObjectValueDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for Vs_bRequestNextSceneObjectValue with its own helper and its own
		/// cookie from the source.
		/// </summary>
		public void add_Vs_bRequestNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bRequestNextSceneObjectValueDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first Vs_bRequestNextSceneObjectValue helper equal to param0. If the list is
		/// non-null but empty, as after Init ran and Advise then threw, count is 0 and the loop
		/// body never runs.
		/// </summary>
		public void remove_Vs_bRequestNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bRequestNextSceneObjectValueDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bRequestNextSceneObjectValueDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a Vs_bWriteNextSceneObjectValue subscription. Each subscription maps to one cookie
		/// from the source, so the source holds one sink per listed helper.
		/// </summary>
		public void add_Vs_bWriteNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bWriteNextSceneObjectValueDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unsubscribes param0 from Vs_bWriteNextSceneObjectValue. When this removes the only
		/// listed helper, the release and the nulling run inside the lock, so a concurrent add
		/// waits and then finds m_ConnectionPoint null and runs Init.
		/// </summary>
		public void remove_Vs_bWriteNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bWriteNextSceneObjectValueDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_bWriteNextSceneObjectValueDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Subscribes param0 to Vs_wIrGetLockTimer under the shared lock. If this is the first
		/// active subscription, it first creates the connection point and the list.
		/// </summary>
		public void add_Vs_wIrGetLockTimer(_IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_wIrGetLockTimerDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes one Vs_wIrGetLockTimer handler equal to param0. A handler with the same target
		/// but a different method does not match.
		/// </summary>
		public void remove_Vs_wIrGetLockTimer(_IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_wIrGetLockTimerDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_Vs_wIrGetLockTimerDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a GetStaticConfiguration handler using the same helper list, cookie handling and
		/// connection point as the Vs_ events. If it is a provider's first subscription, it still
		/// triggers Init, because Init is not tied to any one event.
		/// </summary>
		public void add_GetStaticConfiguration(_IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_GetStaticConfigurationDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the GetStaticConfiguration helper that holds param0. If it was the last listed
		/// helper of any event, the connection point is released.
		/// </summary>
		public void remove_GetStaticConfiguration(_IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_GetStaticConfigurationDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_GetStaticConfigurationDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers param0 for GetDynamicConfiguration. When the call returns normally, exactly
		/// one more advised helper is listed.
		/// </summary>
		public void add_GetDynamicConfiguration(_IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = new _IStateMachineInteractionUnitEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(_IStateMachineInteractionUnitEvents_SinkHelper, out pdwCookie);
				_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie = pdwCookie;
				_IStateMachineInteractionUnitEvents_SinkHelper.m_GetDynamicConfigurationDelegate = param0;
				m_aEventSinkHelpers.Add(_IStateMachineInteractionUnitEvents_SinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first GetDynamicConfiguration helper equal to param0. A delegate registered
		/// only for GetStaticConfiguration finds no match here, because each remove looks only at
		/// its own event's field.
		/// </summary>
		public void remove_GetDynamicConfiguration(_IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler param0)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; num < count; num++)
					{
						_IStateMachineInteractionUnitEvents_SinkHelper _IStateMachineInteractionUnitEvents_SinkHelper = (_IStateMachineInteractionUnitEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (_IStateMachineInteractionUnitEvents_SinkHelper.m_GetDynamicConfigurationDelegate == null || !_IStateMachineInteractionUnitEvents_SinkHelper.m_GetDynamicConfigurationDelegate.Equals(param0))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(_IStateMachineInteractionUnitEvents_SinkHelper.m_dwCookie);
						if (count <= 1)
						{
							// From here on, the next call to any add method runs Init again, and
							// any remove finds a null list and returns at once.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Takes the source object and keeps it as a connection point container, without
		/// subscribing anything. The cast throws if the object does not support that interface. A
		/// null argument is accepted here and fails only at the first add, when Init calls
		/// FindConnectionPoint on it.
		/// </summary>
		public _IStateMachineInteractionUnitEvents_EventProvider(object param0)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)param0;
		}

		/// <summary>
		/// Hands teardown of the listed subscriptions to ReleaseEventSinks, then calls
		/// GC.SuppressFinalize so the runtime will not run a finalizer for this instance.
		/// </summary>
		public void Dispose()
		{
			ReleaseEventSinks();
			GC.SuppressFinalize(this);
		}
	}
}
