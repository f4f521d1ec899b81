/*
 * Gives the GUI a presence-simulation interface that holds the runtime and recording modes in
 * fields and answers queries from them. RuntimeModeChange stores the new mode and raises
 * RuntimeModeIndication with it. The statistics query returns null and clearing recordings does
 * nothing, so callers must handle a null array.
 */
using Timing;
using Configuration;
using AsynchronousSupporting;

namespace GUI
{
    internal class PresenceSimulationProxy
    {
        public event PresenceSimulator.RuntimeModeIndicationEventHandler RuntimeModeIndication;
        public event AsynchronousSupporting.CompleteDelegate StatisticsCompleted;
        public event AsynchronousSupporting.AsynchronousExceptionDelegate AsynchronousExceptionOccured;
        private PresenceSimulator.Mode m_enMode;
        private RecordingMode m_enRecordingMode;

        public PresenceSimulationProxy()
        {
        }

        public PresenceSimulator.Statistic[] aclGetStatistics()
        {
            // Callers receive null, not an empty array.
            return null;
        }

        public RecordingMode enGetRecordingMode()
        {
            return m_enRecordingMode;
        }

        public void RecordingFilesClear()
        { 
        }

        public void RuntimeModeChange(PresenceSimulator.Mode enMode)
        {
            m_enMode = enMode;

            // Command result event
            if (RuntimeModeIndication != null)
            {
                RuntimeModeIndication(enMode);
            }

            return;
        }
        
        public void SetRecordingMode(RecordingMode enRecordingMode)
        {
            m_enRecordingMode = enRecordingMode;
        }
    }
}
