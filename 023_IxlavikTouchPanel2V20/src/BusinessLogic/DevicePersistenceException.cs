using System;
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Exception die beim Persistence-Objekt auftritt.
	/// </summary>
	public class DevicePersistenceException : Exception
	{
		/// <summary>
		/// Reasons for a persistence failure; the exception message is the enum name.
		/// </summary>
		public enum Reason
		{
			CreatingAssociationsFailed,					// Association konnte nicht erzeugt werden
		}

		private Reason m_eReason;



		/// <summary>
		/// Initialisiert eine Instanz dieser Exception.
		/// </summary>
		/// <param name="eReason">Grund der Exception</param>
		/// <param name="clInnerException">Innere Exception</param>
		public DevicePersistenceException(Reason eReason, Exception clInnerException)
		: base(eReason.ToString(), clInnerException)
		{
			// Kept so callers can branch on the reason instead of parsing the message.
			m_eReason = eReason;
		}


		/// <summary>
		/// Ruft den Grund der Exception ab.
		/// </summary>
		public Reason ExceptionReason
		{
			get { return m_eReason; }
		}
	}
}
