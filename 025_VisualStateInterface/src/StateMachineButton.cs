/*
 * Adds an interaction unit event field to the configured button type. Instances can be built
 * empty, from a configured button, or as a copy of another state machine button, and both copy
 * constructors assign the base fields one by one.
 */
namespace VisualStateInterface
{
    class StateMachineButton : Configuration.TButton
    {
        public Definitions.InteractionUnit.Events enEventObject;

        public StateMachineButton()
        {
            enEventObject = Definitions.InteractionUnit.Events.E_OBJECT_00_UNIVERSAL;
        }

        /// <summary>
        /// A plain configured button has no event field, so the event falls back to
        /// E_OBJECT_00_UNIVERSAL, the same value the default constructor sets.
        /// </summary>
        public StateMachineButton(Configuration.TButton clButton)
        {
            boLockable = clButton.boLockable;
            boSendOnUnlock = clButton.boSendOnUnlock;
            boVisible = clButton.boVisible;
            bSceneNumber = clButton.bSceneNumber;
            bValue = clButton.bValue;
            enControlPhilosophy = clButton.enControlPhilosophy;
            enEventObject = Definitions.InteractionUnit.Events.E_OBJECT_00_UNIVERSAL;
            enFunction = clButton.enFunction;
            enLockBehavior = clButton.enLockBehavior;
            wLockModuleID = clButton.wLockModuleID;
            wObjectReferenceExternal = clButton.wObjectReferenceExternal ;
            wObjectReferenceInternal = clButton.wObjectReferenceInternal ;
            wStateMachineInstance = clButton.wStateMachineInstance;
        }
        /// <summary>
        /// Unlike the constructor above, this one keeps the source's event. Any base field not
        /// listed in both copy constructors keeps the value the base constructor gives it.
        /// </summary>
        public StateMachineButton(StateMachineButton clButton)
        {
            boLockable = clButton.boLockable;
            boSendOnUnlock = clButton.boSendOnUnlock;
            boVisible = clButton.boVisible;
            bSceneNumber = clButton.bSceneNumber;
            bValue = clButton.bValue;
            enControlPhilosophy = clButton.enControlPhilosophy;
            enEventObject = clButton.enEventObject;
            enFunction = clButton.enFunction;
            enLockBehavior = clButton.enLockBehavior;
            wLockModuleID = clButton.wLockModuleID;
            wObjectReferenceExternal = clButton.wObjectReferenceExternal;
            wObjectReferenceInternal = clButton.wObjectReferenceInternal;
            wStateMachineInstance = clButton.wStateMachineInstance;
        }
    }
}
