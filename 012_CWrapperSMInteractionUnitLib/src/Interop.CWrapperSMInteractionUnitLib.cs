/*
 * Connects .NET delegates to the events of one COM object through a connection point. The
 * constructor only keeps that object as a connection point container. The first add_ call for any
 * event runs Init, which looks up one connection point by interface id and creates the shared
 * helper list. Each add_ call creates a fresh sink helper, registers it with Advise, stores the
 * returned cookie and the one handler it carries, and appends it to that list. Each remove_ call
 * finds the first helper holding an equal handler and unregisters it with Unadvise; when that
 * empties the list it also releases the connection point, so the next add_ starts over with Init.
 * All add_ and remove_ methods lock the provider instance and share the same two fields.
 */
namespace CWrapperSMInteractionUnitLib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    internal sealed partial class _IStateMachineInteractionUnitEvents_EventProvider : _IStateMachineInteractionUnitEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set once by the constructor and never cleared here. Init queries it again each time the
        /// connection point has been released, so it must stay usable across every connect and
        /// release cycle of this provider.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One list holds the sink helpers for every event type, in subscription order. It is null
        /// before the first add_ and again after the last helper is removed. Its Count therefore
        /// spans all events, and that total decides when the connection point is released.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means not connected. Every add_ checks it to decide whether to run Init, and the
        /// remove_ that empties the list releases it and sets it back to null. Init and that
        /// remove_ set this field and the helper list together.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Connects lazily on first subscription. It asks the container for the connection point
        /// whose interface id is given as a 16-byte Guid, then starts an empty helper list. Callers
        /// hold the lock and call it only while m_ConnectionPoint is null, because it overwrites
        /// both fields and would orphan any helpers still listed.
        /// </summary>
        private void Init() {
            // The default of an interface type is null; this local only serves as the out target
            // of FindConnectionPoint.
            IConnectionPoint pCP = default(IConnectionPoint);
            // The Guid(byte[]) constructor requires exactly 16 bytes and reads them in the layout
            // that constructor defines. Reordering them to match a textual GUID form would produce
            // a different interface id.
            System.Guid g = new System.Guid(new byte[] {
                        19,
                        50,
                        129,
                        192,
                        27,
                        207,
                        212,
                        75,
                        163,
                        5,
                        225,
                        30,
                        178,
                        10,
                        209,
                        241});
            // ComTypes.IConnectionPointContainer.FindConnectionPoint returns void rather than an
            // HRESULT. A failure, such as an interface id the container does not support,
            // therefore surfaces as an exception. Both fields then stay as they were, and the next
            // add_ tries Init again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pCP);
            // The cast is an identity conversion. The connection point is stored before the list
            // is created, and both are in place by the time Init returns to the add_ that called
            // it.
            m_ConnectionPoint = ((IConnectionPoint)(pCP));
            // A new, empty list is created on every Init. After the remove_ that empties the list
            // nulls it, the next add_ starts from zero helpers.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Subscribes one handler for Vs_DeleteSceneValues. Each call opens its own COM connection:
        /// a new helper, its own Advise and its own cookie, even if the same handler is already
        /// subscribed. Adding a handler twice makes the source call it twice, and it then needs two
        /// removals.
        /// </summary>
        public void add_Vs_DeleteSceneValues(_IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler handler) {
            // lock(this) serializes Init, Advise and list updates against every other add_ and
            // remove_ on this provider. Outside code that locks the same provider instance
            // contends with these calls too.
            lock (this) {
                // This is the first subscription of any event, or the first since the last helper
                // was removed. The provider connects here because Advise needs m_ConnectionPoint.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // The helper starts with no cookie and no delegates. Only the Vs_DeleteSceneValues
                // field is filled below, which is what lets remove_ tell helpers for different
                // events apart in the shared list.
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // Advise hands the helper to the COM source as an event sink and returns the
                // cookie that identifies this one connection. If Advise throws, nothing is added
                // to the list.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is the only handle remove_ has for Unadvise, so it is kept on the
                // helper itself.
                helper.m_dwCookie = cookie;
                // A null handler is stored as it is. remove_ skips helpers whose delegate is null,
                // so no remove_ call can ever match such a helper.
                helper.m_Vs_DeleteSceneValuesDelegate = handler;
                // Helpers are appended at the end, so removal meets the earliest subscription of
                // an equal handler first.
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Unsubscribes the first helper, in subscription order, whose Vs_DeleteSceneValues
        /// delegate equals handler. It does nothing if none matches or if nothing was ever
        /// subscribed. Only one helper is removed per call, even when the same handler was added
        /// several times.
        /// </summary>
        public void remove_Vs_DeleteSceneValues(_IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler handler) {
            lock (this) {
                // Null means no subscription exists, or the last one was already removed, so there
                // is nothing to search.
                if ((this.m_aEventSinkHelpers != null)) {
                    // count is read before any removal. It stays a valid loop bound because every
                    // path that removes a helper leaves the loop right away, so the shortened list
                    // is never indexed with the old count.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    // This guard keeps the do-while body from running once on an empty list and
                    // reading index 0. The list can be empty when Init succeeded but Advise then
                    // threw.
                    if ((0 < count)) {
                        do {
                            // Every element is a sink helper, because only the add_ methods append
                            // to this list.
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            // The condition reduces to this test: the helper's
                            // Vs_DeleteSceneValues delegate is non-null and Equals handler.
                            // Helpers for other events hold null in this field and are skipped.
                            // Delegate equality compares target and method, so a new delegate
                            // built from the same instance method of the same object matches.
                            if (((helper.m_Vs_DeleteSceneValuesDelegate != null) 
                                        && (((helper.m_Vs_DeleteSceneValuesDelegate != null) 
                                                    && helper.m_Vs_DeleteSceneValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_DeleteSceneValuesDelegate != null) 
                                                    && helper.m_Vs_DeleteSceneValuesDelegate.Equals(handler))))) {
                                // The helper is removed from the list at the index found in this
                                // pass, before the COM connection is ended.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise with the stored cookie ends this one COM connection.
                                // Other helpers stay connected, including any that hold an equal
                                // handler.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count is the size before removal and covers helpers of every
                                // event. Example: helpers for Vs_DeleteSceneValues, Vs_SetLedOn
                                // and Vs_SetLedOff give count 3. Removing the first leaves two and
                                // breaks here, keeping the connection point.
                                if ((count > 1)) {
                                    break;
                                }
                                // This is reached only when count was 1, so the list is now empty.
                                // The runtime callable wrapper for the connection point is
                                // released because no sink remains on it.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Nulling both fields returns the provider to its unconnected
                                // state. The next add_ for any event then runs Init and fetches a
                                // connection point from the container again.
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            // There was no match at this index, so the loop advances. After count
                            // helpers without a match, it ends with nothing changed.
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a handler for Vs_IrAdaptButtonFunction on its own helper and cookie. The
        /// parameter type is specific to this event, so a delegate of another event's handler type
        /// cannot be passed here. The helper's other delegate fields stay null.
        /// </summary>
        public void add_Vs_IrAdaptButtonFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler handler) {
            lock (this) {
                // If an earlier Init threw, m_ConnectionPoint is still null here, so this call
                // tries Init again instead of using a partly set up state.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only this one field is set, which later lets remove_Vs_IrAdaptButtonFunction
                // find the helper and lets removers of other events pass over it.
                helper.m_Vs_IrAdaptButtonFunctionDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one Vs_IrAdaptButtonFunction subscription. Trace: helpers [0] Vs_SetLedOn h1 and
        /// [1] Vs_IrAdaptButtonFunction h2. Removing h2 skips index 0 because its
        /// m_Vs_IrAdaptButtonFunctionDelegate is null. It matches at index 1, calls RemoveAt(1) and
        /// Unadvise, and breaks because count was 2.
        /// </summary>
        public void remove_Vs_IrAdaptButtonFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            // A handler that was added through another event's add_ lives in a
                            // different delegate field. Passing it here finds nothing and changes
                            // nothing.
                            if (((helper.m_Vs_IrAdaptButtonFunctionDelegate != null) 
                                        && (((helper.m_Vs_IrAdaptButtonFunctionDelegate != null) 
                                                    && helper.m_Vs_IrAdaptButtonFunctionDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_IrAdaptButtonFunctionDelegate != null) 
                                                    && helper.m_Vs_IrAdaptButtonFunctionDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // With count 2 in the trace above, one helper remains, so the
                                // connection point is kept for it.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_IrAdaptSceneFunction handler. Adding the same handler h twice yields two
        /// helpers with two cookies, so the COM source has two sinks and h runs twice per event
        /// until both are removed.
        /// </summary>
        public void add_Vs_IrAdaptSceneFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // Advise runs under the lock, so two threads adding at the same time get separate
                // cookies. Their helpers are appended in the order the calls entered the lock.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_IrAdaptSceneFunctionDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes the earliest Vs_IrAdaptSceneFunction helper whose delegate equals handler. In
        /// the double-add example, the first call removes the helper at the lower index and leaves
        /// the second connected; a second call is needed to remove it.
        /// </summary>
        public void remove_Vs_IrAdaptSceneFunction(_IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_IrAdaptSceneFunctionDelegate != null) 
                                        && (((helper.m_Vs_IrAdaptSceneFunctionDelegate != null) 
                                                    && helper.m_Vs_IrAdaptSceneFunctionDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_IrAdaptSceneFunctionDelegate != null) 
                                                    && helper.m_Vs_IrAdaptSceneFunctionDelegate.Equals(handler))))) {
                                // RemoveAt shifts later helpers down by one index. This does not
                                // disturb the search, because the loop exits right after.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_IrSetLockTimer. Passing null still creates, advises and stores a
        /// helper, because no argument check is made; that helper's delegate field stays null.
        /// </summary>
        public void add_Vs_IrSetLockTimer(_IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // After this call the COM source holds a reference to the helper as a sink until
                // Unadvise is called with the returned cookie.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_IrSetLockTimerDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_IrSetLockTimer subscription. A null handler never matches, because the
        /// condition first requires the stored delegate to be non-null and then calls Equals with
        /// null, which is false.
        /// </summary>
        public void remove_Vs_IrSetLockTimer(_IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler handler) {
            lock (this) {
                // Before any add_, or after the last remove_, the list is null, and this call
                // returns without touching the connection point.
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_IrSetLockTimerDelegate != null) 
                                        && (((helper.m_Vs_IrSetLockTimerDelegate != null) 
                                                    && helper.m_Vs_IrSetLockTimerDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_IrSetLockTimerDelegate != null) 
                                                    && helper.m_Vs_IrSetLockTimerDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // The cookie passed here was recorded by add_Vs_IrSetLockTimer
                                // right after its own Advise, so it names exactly the connection
                                // this helper opened.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers a Vs_LoadSceneValues handler. The lock is held across the COM Advise call, so
        /// other add_ and remove_ calls on this provider wait until Advise returns.
        /// </summary>
        public void add_Vs_LoadSceneValues(_IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_LoadSceneValuesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Unregisters a Vs_LoadSceneValues handler. Example with one subscription: count is 1 and
        /// the helper at index 0 matches. RemoveAt(0) empties the list and Unadvise ends the
        /// connection. Because count &gt; 1 is false, the connection point is then released and
        /// both fields become null.
        /// </summary>
        public void remove_Vs_LoadSceneValues(_IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_LoadSceneValuesDelegate != null) 
                                        && (((helper.m_Vs_LoadSceneValuesDelegate != null) 
                                                    && helper.m_Vs_LoadSceneValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_LoadSceneValuesDelegate != null) 
                                                    && helper.m_Vs_LoadSceneValuesDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // After ReleaseComObject the wrapper is not used again here,
                                // because the field is cleared on the next line.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // The list is dropped rather than kept empty, so the null check at
                                // the top of every remove_ turns later calls into no-ops until an
                                // add_ reconnects.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_ReadAllSceneObjectValues. Because the connection point is shared, this
        /// add_ reuses one that an earlier add_ set up, whichever event that add_ was for.
        /// </summary>
        public void add_Vs_ReadAllSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_ReadAllSceneObjectValuesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_ReadAllSceneObjectValues subscription. Matching uses Delegate.Equals, so
        /// for a multicast handler the stored and passed delegates must have equal invocation
        /// lists; passing only one part of a combined delegate does not match.
        /// </summary>
        public void remove_Vs_ReadAllSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_ReadAllSceneObjectValuesDelegate != null) 
                                        && (((helper.m_Vs_ReadAllSceneObjectValuesDelegate != null) 
                                                    && helper.m_Vs_ReadAllSceneObjectValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ReadAllSceneObjectValuesDelegate != null) 
                                                    && helper.m_Vs_ReadAllSceneObjectValuesDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count > 1 can hold here even when no other
                                // Vs_ReadAllSceneObjectValues handler remains, because helpers of
                                // other events keep the connection point alive.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_ReadSelectiveSceneObjectValues handler on a dedicated helper. A cookie belongs
        /// to the connection point that issued it. After a full release and a new Init, old cookies
        /// are gone together with their helpers, since the list was replaced.
        /// </summary>
        public void add_Vs_ReadSelectiveSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is stored before the handler and before the helper joins the list. By
                // the time any remove_ can see this helper under the lock, both fields are set.
                helper.m_dwCookie = cookie;
                helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one matching Vs_ReadSelectiveSceneObjectValues helper. The loop runs at most
        /// count times and stops at the first match, so its cost grows with the total number of
        /// helpers across all events, not only this one.
        /// </summary>
        public void remove_Vs_ReadSelectiveSceneObjectValues(_IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            // Only m_Vs_ReadSelectiveSceneObjectValuesDelegate is examined. A
                            // helper added for any other event fails the non-null test and is
                            // passed over.
                            if (((helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate != null) 
                                        && (((helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate != null) 
                                                    && helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate != null) 
                                                    && helper.m_Vs_ReadSelectiveSceneObjectValuesDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a Vs_ReloadSceneValues handler. The helper is added to the list only after
        /// Advise has returned a cookie, so every listed helper carries a cookie that remove_ can
        /// pass to Unadvise.
        /// </summary>
        public void add_Vs_ReloadSceneValues(_IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_ReloadSceneValuesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_ReloadSceneValues handler. To succeed, the caller must pass a delegate
        /// equal to the one given to add_; keeping the delegate instance used in the add_ call is
        /// the reliable way.
        /// </summary>
        public void remove_Vs_ReloadSceneValues(_IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_ReloadSceneValuesDelegate != null) 
                                        && (((helper.m_Vs_ReloadSceneValuesDelegate != null) 
                                                    && helper.m_Vs_ReloadSceneValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ReloadSceneValuesDelegate != null) 
                                                    && helper.m_Vs_ReloadSceneValuesDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // Once Unadvise returns, the source no longer calls this helper,
                                // while helpers added for Vs_ReloadSceneValues with other handlers
                                // keep receiving calls.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // The next add_Vs_ReloadSceneValues, or any other add_, finds
                                // m_ConnectionPoint null and connects again through Init.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_ResetSceneUpdateFlags handler. Because all events share one lock, this call
        /// waits while, for example, a remove_Vs_SetLedOn on another thread is still running, and
        /// the reverse.
        /// </summary>
        public void add_Vs_ResetSceneUpdateFlags(_IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_ResetSceneUpdateFlagsDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_ResetSceneUpdateFlags handler that was never added. The loop checks all
        /// count helpers, finds no non-null equal delegate, and exits with the list and the
        /// connection untouched.
        /// </summary>
        public void remove_Vs_ResetSceneUpdateFlags(_IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_ResetSceneUpdateFlagsDelegate != null) 
                                        && (((helper.m_Vs_ResetSceneUpdateFlagsDelegate != null) 
                                                    && helper.m_Vs_ResetSceneUpdateFlagsDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ResetSceneUpdateFlagsDelegate != null) 
                                                    && helper.m_Vs_ResetSceneUpdateFlagsDelegate.Equals(handler))))) {
                                // Only the helper at the matching index is removed. Earlier
                                // helpers were already checked, and later ones are not examined in
                                // this call.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_SetActuatorState. Subscribing after the list was emptied rebuilds
        /// everything: Init fetches the connection point again from the same container and creates
        /// a new list holding just this helper.
        /// </summary>
        public void add_Vs_SetActuatorState(_IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // Advise is the first use of the connection point in this call. If the container
                // returned a connection point that rejects this sink, the exception leaves the
                // list unchanged.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_SetActuatorStateDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one Vs_SetActuatorState subscription. Trace with three helpers [0]
        /// Vs_SetActuatorState h, [1] Vs_SetLedOff g, [2] Vs_SetActuatorState h: removing h matches
        /// index 0 first, so the helper at index 2 is still connected and the remaining list has
        /// two helpers.
        /// </summary>
        public void remove_Vs_SetActuatorState(_IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_SetActuatorStateDelegate != null) 
                                        && (((helper.m_Vs_SetActuatorStateDelegate != null) 
                                                    && helper.m_Vs_SetActuatorStateDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_SetActuatorStateDelegate != null) 
                                                    && helper.m_Vs_SetActuatorStateDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count was 3 in the trace above, so the loop breaks and the
                                // connection point is kept.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_SetLedBrightness handler. Only the lock-protected list records which handlers
        /// are connected; there is no lookup by handler, so duplicates are not detected.
        /// </summary>
        public void add_Vs_SetLedBrightness(_IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler is kept by reference on the helper, so its target object stays
                // reachable for as long as the helper remains in the list.
                helper.m_Vs_SetLedBrightnessDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_SetLedBrightness handler. The shared count means that removing the last
        /// Vs_SetLedBrightness handler leaves the connection point open while any other event still
        /// has a subscriber.
        /// </summary>
        public void remove_Vs_SetLedBrightness(_IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_SetLedBrightnessDelegate != null) 
                                        && (((helper.m_Vs_SetLedBrightnessDelegate != null) 
                                                    && helper.m_Vs_SetLedBrightnessDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_SetLedBrightnessDelegate != null) 
                                                    && helper.m_Vs_SetLedBrightnessDelegate.Equals(handler))))) {
                                // Removal happens inside the lock, so a concurrent add_ cannot
                                // append between the index lookup and RemoveAt and shift the
                                // helper being removed.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_SetLedOff with a fresh helper. The same handler instance may also be
        /// passed to another event's add_ if its type fits; each such call creates a separate
        /// helper and connection.
        /// </summary>
        public void add_Vs_SetLedOff(_IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_SetLedOffDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_SetLedOff subscription. Trace: a list with only [0] Vs_SetLedOn h1 and a
        /// call with h1 finds m_Vs_SetLedOffDelegate null at index 0, reaches count 1, and returns.
        /// h1 stays subscribed to Vs_SetLedOn.
        /// </summary>
        public void remove_Vs_SetLedOff(_IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_SetLedOffDelegate != null) 
                                        && (((helper.m_Vs_SetLedOffDelegate != null) 
                                                    && helper.m_Vs_SetLedOffDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_SetLedOffDelegate != null) 
                                                    && helper.m_Vs_SetLedOffDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count counts the matched helper too, so a value of 1 here means
                                // this was the only helper of any event.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_SetLedOn handler. In the first subscription after construction, Init runs
        /// before the helper is created, so a failing Init leaves no helper and no COM connection
        /// behind.
        /// </summary>
        public void add_Vs_SetLedOn(_IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_SetLedOnDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_SetLedOn subscription. Trace: [0] Vs_SetLedOn h1 only, with h1 passed. The
        /// helper matches at index 0, the list becomes empty, Unadvise is called, and because count
        /// was 1 the connection point is released and both fields reset to null.
        /// </summary>
        public void remove_Vs_SetLedOn(_IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_SetLedOnDelegate != null) 
                                        && (((helper.m_Vs_SetLedOnDelegate != null) 
                                                    && helper.m_Vs_SetLedOnDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_SetLedOnDelegate != null) 
                                                    && helper.m_Vs_SetLedOnDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // The release happens after Unadvise, so the connection is ended
                                // through the wrapper before the wrapper is given up.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a Vs_StoreSceneValues handler. The cookie is held as a plain int on the
        /// helper; nothing here interprets its value beyond passing it back to Unadvise.
        /// </summary>
        public void add_Vs_StoreSceneValues(_IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_StoreSceneValuesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one Vs_StoreSceneValues helper whose delegate equals handler. If two threads
        /// remove the same handler, the lock orders them: the first removes one helper, and the
        /// second removes the next equal one if it exists or otherwise finds nothing.
        /// </summary>
        public void remove_Vs_StoreSceneValues(_IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_StoreSceneValuesDelegate != null) 
                                        && (((helper.m_Vs_StoreSceneValuesDelegate != null) 
                                                    && helper.m_Vs_StoreSceneValuesDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_StoreSceneValuesDelegate != null) 
                                                    && helper.m_Vs_StoreSceneValuesDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // The cookie must be unadvised on the same connection point it
                                // came from. The field still holds that point here, because it is
                                // only replaced after a full release.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_WriteObjectValue handler. This method and its remove_ counterpart read and
        /// write only the fields also used by the other events, so their state is shared with every
        /// other subscription on this provider.
        /// </summary>
        public void add_Vs_WriteObjectValue(_IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler is placed in the Vs_WriteObjectValue slot of the helper;
                // remove_Vs_WriteObjectValue searches only that slot.
                helper.m_Vs_WriteObjectValueDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_WriteObjectValue subscription. When the list is null because nothing is
        /// subscribed, the call returns at once; it does not run Init or contact the COM object.
        /// </summary>
        public void remove_Vs_WriteObjectValue(_IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_WriteObjectValueDelegate != null) 
                                        && (((helper.m_Vs_WriteObjectValueDelegate != null) 
                                                    && helper.m_Vs_WriteObjectValueDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_WriteObjectValueDelegate != null) 
                                                    && helper.m_Vs_WriteObjectValueDelegate.Equals(handler))))) {
                                // The index is valid because count was read under the same lock
                                // and the list has not changed during this pass.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_ActuatorActionTimer. Every add_ on this provider, this one included,
        /// shares the same list, cookie source and connection point.
        /// </summary>
        public void add_Vs_ActuatorActionTimer(_IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // The out cookie starts at 0 and is overwritten by Advise. If Advise throws, the
                // local is discarded together with the helper.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_ActuatorActionTimerDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_ActuatorActionTimer handler. Two helpers for the same event with different
        /// handlers are told apart only by Delegate.Equals against handler, so the one whose
        /// delegate is unequal is skipped and stays connected.
        /// </summary>
        public void remove_Vs_ActuatorActionTimer(_IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_ActuatorActionTimerDelegate != null) 
                                        && (((helper.m_Vs_ActuatorActionTimerDelegate != null) 
                                                    && helper.m_Vs_ActuatorActionTimerDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ActuatorActionTimerDelegate != null) 
                                                    && helper.m_Vs_ActuatorActionTimerDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Breaking here keeps the list and connection point for the
                                // remaining helpers. The trailing index update is skipped because
                                // the search is already done.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_ButtonActionTimer handler. Re-adding a handler after removing it creates a new
        /// helper with a new cookie; the old helper object is no longer in the list.
        /// </summary>
        public void add_Vs_ButtonActionTimer(_IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // After this assignment the helper is fully populated, and only then is it
                // published to the list.
                helper.m_Vs_ButtonActionTimerDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_ButtonActionTimer subscription. Trace with [0] Vs_IrActionTimer a and [1]
        /// Vs_ButtonActionTimer b, removing b: index 0 is skipped, index 1 matches, and count 2
        /// leaves one helper and the connection point in place.
        /// </summary>
        public void remove_Vs_ButtonActionTimer(_IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_ButtonActionTimerDelegate != null) 
                                        && (((helper.m_Vs_ButtonActionTimerDelegate != null) 
                                                    && helper.m_Vs_ButtonActionTimerDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_ButtonActionTimerDelegate != null) 
                                                    && helper.m_Vs_ButtonActionTimerDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // The Unadvise call goes through the connection point wrapper in
                                // m_ConnectionPoint, which is non-null here because the list is
                                // non-null.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_IrActionTimer. The lock covers the Init check and the Advise call
        /// together, so two first-time subscribers cannot both run Init and overwrite each other's
        /// list.
        /// </summary>
        public void add_Vs_IrActionTimer(_IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // Advise receives the helper object itself. The delegate is attached to the helper
                // afterwards, in the next statements inside the same lock.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_IrActionTimerDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_IrActionTimer handler, scanning from index 0. Helpers added earlier for any
        /// event are checked before later ones, so the position of a match depends on the order of
        /// all previous add_ calls.
        /// </summary>
        public void remove_Vs_IrActionTimer(_IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_IrActionTimerDelegate != null) 
                                        && (((helper.m_Vs_IrActionTimerDelegate != null) 
                                                    && helper.m_Vs_IrActionTimerDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_IrActionTimerDelegate != null) 
                                                    && helper.m_Vs_IrActionTimerDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // The remove_ that empties the list, whichever event it is for,
                                // performs this release; no other method in this class calls
                                // ReleaseComObject.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_bCheck2ndButton handler on a new helper. No limit is placed on the number of
        /// helpers; each call adds one list entry and one connection on the source.
        /// </summary>
        public void add_Vs_bCheck2ndButton(_IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The b-prefixed event name is used as it stands; the field follows the same
                // one-delegate-per-event layout as every other helper field.
                helper.m_Vs_bCheck2ndButtonDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bCheck2ndButton handler. Passing a handler still subscribed to
        /// Vs_bCheckLogicFunction does not match, even if it is the same delegate, because only
        /// m_Vs_bCheck2ndButtonDelegate is compared.
        /// </summary>
        public void remove_Vs_bCheck2ndButton(_IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bCheck2ndButtonDelegate != null) 
                                        && (((helper.m_Vs_bCheck2ndButtonDelegate != null) 
                                                    && helper.m_Vs_bCheck2ndButtonDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bCheck2ndButtonDelegate != null) 
                                                    && helper.m_Vs_bCheck2ndButtonDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // The cookie taken from the removed helper ends only that helper's
                                // connection. Any other helper holding the same handler for this
                                // event keeps its own cookie and connection.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_bCheckLogicFunction. If m_ConnectionPoint was released by an earlier
        /// remove_, this call reconnects through Init before creating the helper.
        /// </summary>
        public void add_Vs_bCheckLogicFunction(_IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Storing the handler after the cookie matches the other add_ methods, so remove_
                // sees the same helper shape for every event.
                helper.m_Vs_bCheckLogicFunctionDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes the earliest Vs_bCheckLogicFunction helper with an equal delegate. Trace: [0]
        /// Vs_bCheckLogicFunction f, [1] Vs_bCheckLogicFunction g, removing g skips index 0 because
        /// f does not equal g, then matches index 1.
        /// </summary>
        public void remove_Vs_bCheckLogicFunction(_IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bCheckLogicFunctionDelegate != null) 
                                        && (((helper.m_Vs_bCheckLogicFunctionDelegate != null) 
                                                    && helper.m_Vs_bCheckLogicFunctionDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bCheckLogicFunctionDelegate != null) 
                                                    && helper.m_Vs_bCheckLogicFunctionDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // In that trace count was 2, so helper f and the connection point
                                // remain after the break.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_bCheckRemoteActivity handler. Subscriptions made before Init succeeds do not
        /// exist, so a handler added while the container rejects the connection point lookup is not
        /// recorded anywhere.
        /// </summary>
        public void add_Vs_bCheckRemoteActivity(_IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only this slot is set; all other delegate slots on the helper stay null, so no
                // other event's remove_ can match it.
                helper.m_Vs_bCheckRemoteActivityDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bCheckRemoteActivity subscription. A handler equal by Delegate.Equals, for
        /// example a new delegate over the same static method, matches even if it is a different
        /// delegate instance.
        /// </summary>
        public void remove_Vs_bCheckRemoteActivity(_IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bCheckRemoteActivityDelegate != null) 
                                        && (((helper.m_Vs_bCheckRemoteActivityDelegate != null) 
                                                    && helper.m_Vs_bCheckRemoteActivityDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bCheckRemoteActivityDelegate != null) 
                                                    && helper.m_Vs_bCheckRemoteActivityDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise runs while the lock is held, so no add_ on another
                                // thread can reuse the connection point until this call has
                                // finished.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_bGetActuatorState. The helper list keeps helpers of this event
        /// interleaved with others in global subscription order, not grouped by event.
        /// </summary>
        public void add_Vs_bGetActuatorState(_IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The stored delegate lets the helper reach this handler later; which calls it
                // forwards is decided by the helper type, not by this provider.
                helper.m_Vs_bGetActuatorStateDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bGetActuatorState handler. Trace with [0] Vs_bGetActuatorState h and
        /// nothing else: count 1, match at 0, Unadvise, then release of the connection point and
        /// reset of both fields.
        /// </summary>
        public void remove_Vs_bGetActuatorState(_IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bGetActuatorStateDelegate != null) 
                                        && (((helper.m_Vs_bGetActuatorStateDelegate != null) 
                                                    && helper.m_Vs_bGetActuatorStateDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bGetActuatorStateDelegate != null) 
                                                    && helper.m_Vs_bGetActuatorStateDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // From here on, m_ConnectionPoint and the helper list are both
                                // null until the next add_ of any event.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_bGetButtonValue handler. A handler subscribed twice for this event and once
        /// for Vs_bGetSceneNumber uses three helpers and three cookies, and the list Count is 3.
        /// </summary>
        public void add_Vs_bGetButtonValue(_IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This delegate is what remove_Vs_bGetButtonValue later compares against its
                // handler argument.
                helper.m_Vs_bGetButtonValueDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one Vs_bGetButtonValue subscription. Continuing the three-helper example, the
        /// first call removes the first Vs_bGetButtonValue helper and leaves a Count of 2; the
        /// connection point stays.
        /// </summary>
        public void remove_Vs_bGetButtonValue(_IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bGetButtonValueDelegate != null) 
                                        && (((helper.m_Vs_bGetButtonValueDelegate != null) 
                                                    && helper.m_Vs_bGetButtonValueDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bGetButtonValueDelegate != null) 
                                                    && helper.m_Vs_bGetButtonValueDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // The break uses the pre-removal count: a Count of 3 before
                                // removal means two helpers remain afterwards.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_bGetSceneNumber. Advise may throw after a successful Init; the provider
        /// then stays connected with an empty list, which a later add_ reuses without running Init.
        /// </summary>
        public void add_Vs_bGetSceneNumber(_IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The helper is published only after this assignment, so remove_Vs_bGetSceneNumber
                // never sees a listed helper whose cookie is missing.
                helper.m_Vs_bGetSceneNumberDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bGetSceneNumber handler. If the provider was left connected with an empty
        /// list, count is 0, the loop is skipped, and the connection point is not released by this
        /// call.
        /// </summary>
        public void remove_Vs_bGetSceneNumber(_IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bGetSceneNumberDelegate != null) 
                                        && (((helper.m_Vs_bGetSceneNumberDelegate != null) 
                                                    && helper.m_Vs_bGetSceneNumberDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bGetSceneNumberDelegate != null) 
                                                    && helper.m_Vs_bGetSceneNumberDelegate.Equals(handler))))) {
                                // RemoveAt uses the position at which the matching helper was
                                // found; removal never searches the list a second time.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_bIrGetButtonFunction handler. The helper type is shared by all events, but
        /// this call fills only the slot for this event.
        /// </summary>
        public void add_Vs_bIrGetButtonFunction(_IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                // The COM source can start calling the helper as soon as Advise has returned.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_Vs_bIrGetButtonFunctionDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bIrGetButtonFunction subscription. Trace: [0] Vs_IrAdaptButtonFunction x,
        /// [1] Vs_bIrGetButtonFunction y, [2] Vs_IrActionTimer z, removing y matches index 1; x and
        /// z stay connected and Count becomes 2.
        /// </summary>
        public void remove_Vs_bIrGetButtonFunction(_IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bIrGetButtonFunctionDelegate != null) 
                                        && (((helper.m_Vs_bIrGetButtonFunctionDelegate != null) 
                                                    && helper.m_Vs_bIrGetButtonFunctionDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bIrGetButtonFunctionDelegate != null) 
                                                    && helper.m_Vs_bIrGetButtonFunctionDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count was 3 in the trace, so the connection point stays for x
                                // and z.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_bReadObjectValue. Each subscription increases the shared Count by one,
        /// which raises the number of remove_ calls needed before the connection point is released.
        /// </summary>
        public void add_Vs_bReadObjectValue(_IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This slot is the one that remove_Vs_bReadObjectValue tests; the other slots stay
                // null on this helper.
                helper.m_Vs_bReadObjectValueDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bReadObjectValue handler. Removing a handler that is not present costs a
        /// full pass over all helpers of every event but leaves the state unchanged.
        /// </summary>
        public void remove_Vs_bReadObjectValue(_IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bReadObjectValueDelegate != null) 
                                        && (((helper.m_Vs_bReadObjectValueDelegate != null) 
                                                    && helper.m_Vs_bReadObjectValueDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bReadObjectValueDelegate != null) 
                                                    && helper.m_Vs_bReadObjectValueDelegate.Equals(handler))))) {
                                // The matched helper leaves the list here; if it was the last one,
                                // Count is now 0 and the release path below follows.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_bRequestNextSceneObjectValue handler. Like every add_, it takes the provider
        /// lock before touching any field.
        /// </summary>
        public void add_Vs_bRequestNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler is stored under the field whose name mirrors this event, which keeps
                // add_ and remove_ for the same event paired.
                helper.m_Vs_bRequestNextSceneObjectValueDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one Vs_bRequestNextSceneObjectValue subscription. Only the first equal helper is
        /// affected, so callers that added the handler n times must call this n times to remove it
        /// completely.
        /// </summary>
        public void remove_Vs_bRequestNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bRequestNextSceneObjectValueDelegate != null) 
                                        && (((helper.m_Vs_bRequestNextSceneObjectValueDelegate != null) 
                                                    && helper.m_Vs_bRequestNextSceneObjectValueDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bRequestNextSceneObjectValueDelegate != null) 
                                                    && helper.m_Vs_bRequestNextSceneObjectValueDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise takes the cookie recorded when this helper was advised;
                                // it is not recomputed from the handler.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to Vs_bWriteNextSceneObjectValue. The connection point found by Init is
        /// shared by all events, so one Advise per helper registers it for the whole event
        /// interface.
        /// </summary>
        public void add_Vs_bWriteNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Setting the delegate marks this helper as belonging to
                // Vs_bWriteNextSceneObjectValue for all later removal searches.
                helper.m_Vs_bWriteNextSceneObjectValueDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_bWriteNextSceneObjectValue handler. The search stops after the first match,
        /// so Equals is never called on helpers that come later in the list.
        /// </summary>
        public void remove_Vs_bWriteNextSceneObjectValue(_IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_bWriteNextSceneObjectValueDelegate != null) 
                                        && (((helper.m_Vs_bWriteNextSceneObjectValueDelegate != null) 
                                                    && helper.m_Vs_bWriteNextSceneObjectValueDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_bWriteNextSceneObjectValueDelegate != null) 
                                                    && helper.m_Vs_bWriteNextSceneObjectValueDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // Releasing the wrapper happens only once the list is empty, so no
                                // remaining helper's cookie still refers to this connection point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a Vs_wIrGetLockTimer handler. The w-prefixed name is used as it stands, and the
        /// helper and cookie handling is the same as for every other event.
        /// </summary>
        public void add_Vs_wIrGetLockTimer(_IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler is kept until the matching remove_ drops the helper from the list.
                helper.m_Vs_wIrGetLockTimerDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a Vs_wIrGetLockTimer subscription. Trace with [0] Vs_IrSetLockTimer a and [1]
        /// Vs_wIrGetLockTimer a, passing a: index 0 is skipped because m_Vs_wIrGetLockTimerDelegate
        /// is null there, and index 1 matches, even though both helpers hold the same delegate.
        /// </summary>
        public void remove_Vs_wIrGetLockTimer(_IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_Vs_wIrGetLockTimerDelegate != null) 
                                        && (((helper.m_Vs_wIrGetLockTimerDelegate != null) 
                                                    && helper.m_Vs_wIrGetLockTimerDelegate.Equals(handler)) 
                                                || ((helper.m_Vs_wIrGetLockTimerDelegate != null) 
                                                    && helper.m_Vs_wIrGetLockTimerDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // With count 2, the Vs_IrSetLockTimer helper from the trace keeps
                                // the connection point alive.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to GetStaticConfiguration, the first event here without the Vs_ prefix. It is
        /// handled by the same helper list and connection point as all the others.
        /// </summary>
        public void add_GetStaticConfiguration(_IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This event's slot is m_GetStaticConfigurationDelegate; the prefix difference
                // matters only for the field name.
                helper.m_GetStaticConfigurationDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes a GetStaticConfiguration handler. If this is the last helper of any event, the
        /// connection point is released here, even though the event is named differently from the
        /// others.
        /// </summary>
        public void remove_GetStaticConfiguration(_IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_GetStaticConfigurationDelegate != null) 
                                        && (((helper.m_GetStaticConfigurationDelegate != null) 
                                                    && helper.m_GetStaticConfigurationDelegate.Equals(handler)) 
                                                || ((helper.m_GetStaticConfigurationDelegate != null) 
                                                    && helper.m_GetStaticConfigurationDelegate.Equals(handler))))) {
                                // The index found in the scan is used directly; the list was not
                                // modified since count was read.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a GetDynamicConfiguration handler on its own helper, cookie and list entry,
        /// following the same Init-then-Advise order as the other add_ methods.
        /// </summary>
        public void add_GetDynamicConfiguration(_IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler handler) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IStateMachineInteractionUnitEvents_SinkHelper helper = new _IStateMachineInteractionUnitEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Once this is set, remove_GetDynamicConfiguration can find the helper by
                // comparing this slot with its argument.
                helper.m_GetDynamicConfigurationDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Removes one GetDynamicConfiguration subscription. Trace: [0] GetStaticConfiguration s
        /// and [1] GetDynamicConfiguration d, removing d: index 0 is skipped, index 1 matches, and
        /// count 2 keeps the connection point for s.
        /// </summary>
        public void remove_GetDynamicConfiguration(_IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler handler) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        do {
                            _IStateMachineInteractionUnitEvents_SinkHelper helper = ((_IStateMachineInteractionUnitEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((helper.m_GetDynamicConfigurationDelegate != null) 
                                        && (((helper.m_GetDynamicConfigurationDelegate != null) 
                                                    && helper.m_GetDynamicConfigurationDelegate.Equals(handler)) 
                                                || ((helper.m_GetDynamicConfigurationDelegate != null) 
                                                    && helper.m_GetDynamicConfigurationDelegate.Equals(handler))))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((count > 1)) {
                                    break;
                                }
                                // Reached only when the removed helper was the last one of all
                                // events, leaving the provider unconnected.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the source object for later use; no connection is made until the first add_. The
        /// cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. A null container passes the cast, but Init then fails on the
        /// first add_ when it calls FindConnectionPoint.
        /// </summary>
        public _IStateMachineInteractionUnitEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Ends use of the provider: ReleaseEventSinks runs first, then GC.SuppressFinalize tells
        /// the runtime not to run a finalizer for this object. Unlike the add_ and remove_ methods,
        /// Dispose takes no lock itself.
        /// </summary>
        public void Dispose() {
            this.ReleaseEventSinks();
            System.GC.SuppressFinalize(this);
        }
    }
}
