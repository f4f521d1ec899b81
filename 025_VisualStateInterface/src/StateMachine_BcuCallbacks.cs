/*
 * Callbacks for scenes, LEDs, bus objects, timers and button data, each working for the state
 * machine instance currently being processed. Most require the processing flag in
 * m_clInstanceMemoryInteractionUnit and take the current instance from it, so they only work while
 * Process is running an interaction-unit event. The scene callbacks share m_abSceneBuffer,
 * m_abTempBuffer, m_wSceneObjectUpdateFlags and the cursor m_bCurrentSceneValue. Load or reload
 * fills the buffer from the stored scene, the read callbacks merge bus values into it, the request
 * and write callbacks walk it one object per call, and store writes it back and persists the
 * configuration. Every failure is reported through ExceptionOccured.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VisualStateInterface;

namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Scene

		/// <summary>
		/// Marks every participating scene value as pending (Deleted), leaving Locked entries
		/// alone, and stores the result into the current scene. Store reports its own errors, so a
		/// failed store never reaches this method's catch.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_DeleteSceneValues()
		{
			byte bI;
			string strErrorMessage;


			try
			{
				// A buffer of [value 40, Locked, value 1] becomes [Deleted, Locked, Deleted].
				for (bI = 0; bI < this.m_abSceneBuffer.Length; bI++)
				{
					// delete value if scene value shall be taken into account
					if (this.m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked) this.m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueDeleted;
				}

				// store deletion in configuration
				m_clStateMachineInteractionUnit_Vs_StoreSceneValues();
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_DeleteSceneValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Copies the stored values of the current button's scene into the scene buffer and rewinds
		/// the cursor for the request and write walks.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_LoadSceneValues()
		{
			byte bSceneNumber;
			byte bI;
			string strErrorMessage;


			try
			{
				// The scene row depends on the button being processed, so outside Process the load
				// is refused and the buffer stays as it is.
				if (this.m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						// The scene index is the low three bits of the button function's value: a
						// value whose low bits are 5 selects aclScenes[5]. This holds for any
						// function, not only scene functions.
						bSceneNumber = (byte)((byte)(((StateMachineButton)m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance]).enFunction) & 0x07);

						#region paste scene values to scene buffer

						// The buffer length equals the number of scene value objects, as set by
						// ReadConfigurationSceneConfiguration.
						for (bI = 0; bI < m_abSceneBuffer.Length; bI++)
						{
							// Each object's width decides whether the 1-bit or the 8-bit stored
							// value is copied; any other width aborts the load partway.
							if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width1Bit)
							{
								m_abSceneBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue1Bit;
							}
							else if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit)
							{
								m_abSceneBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue8Bit;
							}
							else throw new Exceptions.VisualStateInterfaceException("Unkown scene value datatype.");
						}

						#endregion

						// reset request routine
						this.m_bCurrentSceneValue = 0;
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_LoadSceneValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Prepares the scene buffer for a full read, then fills it with the current BCU object
		/// values. Pending entries become requested, and 8-bit entries without an update flag
		/// become pending and are skipped. Every entry that is still neither Locked nor pending is
		/// overwritten with its object's value.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_ReadAllSceneObjectValues()
		{
			byte bI;
			byte[] abObjectValue;
			byte bObjectValue;
			byte bObjectNumber;
			string strErrorMessage;


			try
			{
				#region convert pending values to requested values

				// check all elements in buffer
				for (bI = 0; bI < this.m_abSceneBuffer.Length; bI++)
				{
					// convert previously ordered object to requested object
					if (m_abSceneBuffer[bI] == (byte)Configuration.SceneValue1Bit.SceneValueDeleted)
					{
						// Deleted turns into Undeleted first, so an 8-bit entry without an update
						// is set back to Deleted by the next check and is not read.
						m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueUndeleted;
					}

					// check for scene objects without update
					if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit && m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked)
					{
						// An 8-bit object at index 2 with flags 0x0001 has no update and is set to
						// Deleted.
						if ((m_wSceneObjectUpdateFlags & (ushort)(1 << bI)) == 0)
						{
							// no update, value is not read
							m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueDeleted;
						}
					}
				}

				#endregion
				#region Read telegrams

				// check all elements in buffer
				for (bI = 0; bI < this.m_abSceneBuffer.Length; bI++)
				{
					// check wether scene value shall be taken into account
					if ((m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked) && (m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueDeleted))
					{
						// Scene value objects taking part must reference a BCU object; an invalid
						// reference aborts the read, and entries already handled keep their new
						// values.
						bObjectNumber = 0;
						if (m_clSceneConfiguration.aclSceneValueObjects[bI].wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
						{
							bObjectNumber = (byte)m_clSceneConfiguration.aclSceneValueObjects[bI].wObjectReferenceExternal;
						}
						else throw new Exceptions.VisualStateInterfaceException("Invalid reference for scene value communication object.");

						// get object value
						abObjectValue = m_clBcuInterface.abGetObjectValue(bObjectNumber);
						// Only values up to one byte are accepted; a wider value aborts the read.
						if (abObjectValue.Length <= 1)
						{
							// A bus value equal to the Locked marker is lowered by one, and one
							// equal to the Deleted marker is raised by one, so a real value is
							// never taken for a marker later.
							bObjectValue = abObjectValue[0];
						}
						else throw new Exceptions.VisualStateInterfaceException("Only object width 1..8bit is supported.");

						// keep value apart from no interaction state
						if (bObjectValue == (byte)Configuration.SceneValue1Bit.SceneValueLocked) bObjectValue--;

						// keep value apart from pending state
						if (bObjectValue == (byte)Configuration.SceneValue1Bit.SceneValueDeleted) bObjectValue++;

						// write to scene buffer
						m_abSceneBuffer[bI] = bObjectValue;
					}
				}

				#endregion
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ReadAllSceneObjectValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Two-stage read selected by bAccessNumber. At access 0, updated 8-bit entries are
		/// requested and every other participating entry is set pending; at later accesses, updated
		/// 1-bit entries are requested. Every referenced object is then read into the temp buffer,
		/// merged back according to the access number, and the cursor is rewound.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_ReadSelectiveSceneObjectValues(ref byte bAccessNumber)
		{
			byte bI;
			byte bObjectNumber;
			byte[] abObjectValue;
			byte bObjectValue;
			string strErrorMessage;


			try
			{
				#region convert pending values to requested values

				// check all elements in buffer
				for (bI = 0; bI < this.m_abSceneBuffer.Length; bI++)
				{
					// Locked entries are never changed in this pass.
					if (bAccessNumber == 0)
					{
						if (m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked)
						{
							// check for scene objects with update
							if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit && (m_wSceneObjectUpdateFlags & (ushort)(1 << bI)) != 0)
							{
								// update request required
								m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueUndeleted;
							}
							else
							{
								// value is determined by the following read access
								m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueDeleted;
							}
						}
					}
					else
					{
						// check single bit scene objects with update
						if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width1Bit && m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked)
						{
							// At later accesses only 1-bit entries with an update are requested;
							// 8-bit entries keep what access 0 left.
							if ((m_wSceneObjectUpdateFlags & (ushort)(1 << bI)) != 0)
							{
								// update request required
								m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueUndeleted;
							}
						}
					}
				}

				#endregion
				#region Read telegrams

				// check all elements in buffer
				for (bI = 0; bI < this.m_abTempBuffer.Length; bI++)
				{
					// check wether scene value shall be taken into account
					if (m_clSceneConfiguration.aclSceneValueObjects[bI].wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
					{
						// All objects with a valid reference are read, including Locked and
						// pending ones, and the merge below decides what is kept. Unlike the full
						// read, an invalid reference is skipped rather than treated as an error.
						bObjectNumber = (byte)m_clSceneConfiguration.aclSceneValueObjects[bI].wObjectReferenceExternal;

						// get object value
						abObjectValue = m_clBcuInterface.abGetObjectValue(bObjectNumber);
						if (abObjectValue.Length <= 1)
						{
							// The same marker adjustment as in the full read keeps bus values
							// apart from Locked and Deleted.
							bObjectValue = abObjectValue[0];
						}
						else throw new Exceptions.VisualStateInterfaceException("Only object width 1..8bit is supported.");

						// keep value apart from no interaction state
						if (bObjectValue == (byte)Configuration.SceneValue1Bit.SceneValueLocked) bObjectValue--;

						// keep value apart from pending state
						if (bObjectValue == (byte)Configuration.SceneValue1Bit.SceneValueDeleted) bObjectValue++;

						// write to temp buffer
						m_abTempBuffer[bI] = bObjectValue;
					}
				}

				// Merge. Access 0 takes the fresh value for every participating entry that is not
				// pending, which after the first pass means the updated 8-bit ones.
				for (bI = 0; bI < this.m_abSceneBuffer.Length; bI++)
				{
					if (bAccessNumber == 0)
					{
						// do not overwrite values without interaction or pending states
						if (m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked && m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueDeleted)
						{
							// accept value
							m_abSceneBuffer[bI] = m_abTempBuffer[bI];
						}
					}
					else
					{
						// At later accesses an 8-bit entry keeps a changed value, while an
						// unchanged one becomes pending: buffer 40 with bus 40 gives Deleted, and
						// buffer 40 with bus 55 gives 55.
						if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit)
						{
							// do not overwrite values without interaction or pending states
							if (m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked && m_abSceneBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueDeleted)
							{
								// prove wether value has changed since last access
								if (this.m_abSceneBuffer[bI] != this.m_abTempBuffer[bI])
								{
									// accept value
									m_abSceneBuffer[bI] = m_abTempBuffer[bI];
								}
								else
								{
									// value not changed because of same store command
									m_abSceneBuffer[bI] = (byte)Configuration.SceneValue1Bit.SceneValueDeleted;
								}
							}
						}
						else
						{
							// accept values in case of requested states
							if (m_abSceneBuffer[bI] == (byte)Configuration.SceneValue1Bit.SceneValueUndeleted)
							{
								// 1-bit entries take the bus value only where the first pass
								// requested them.
								m_abSceneBuffer[bI] = m_abTempBuffer[bI];
							}
						}
					}
				}

				#endregion

				// reset request routine
				m_bCurrentSceneValue = 0;
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ReadSelectiveSceneObjectValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Merges the stored values of the current scene into the buffer without clearing it. Where
		/// the stored entry is Locked or Deleted, the buffer entry is left as it is, so values
		/// pending in the buffer survive the reload. The cursor is rewound afterwards.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_ReloadSceneValues()
		{
			byte bSceneNumber;
			byte bI;
			string strErrorMessage;


			try
			{
				if (this.m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						// Same scene selection as in load: the low three bits of the button
						// function.
						bSceneNumber = (byte)((byte)(((StateMachineButton)m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance]).enFunction) & 0x07);
						
						#region combine scene values with scene buffer

						// load all scene values to buffer to not overwrite pending values (scene timer)
						for (bI = 0; bI < m_abTempBuffer.Length; bI++)
						{
							// The stored scene is staged in the temp buffer first, so the merge
							// can filter out markers.
							if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width1Bit)
							{
								m_abTempBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue1Bit;
							}
							else if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit)
							{
								m_abTempBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue8Bit;
							}
							else throw new Exceptions.VisualStateInterfaceException("Unkown scene value datatype.");
						}

						// merge values
						for (bI = 0; bI < m_abTempBuffer.Length; bI++)
						{
							// do not overwrite with values without interaction or pending states
							if (m_abTempBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueLocked && m_abTempBuffer[bI] != (byte)Configuration.SceneValue1Bit.SceneValueDeleted)
							{
								// store to buffer
								m_abSceneBuffer[bI] = m_abTempBuffer[bI];
							}
						}

						#endregion

						// reset request routine
						this.m_bCurrentSceneValue = 0;
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ReloadSceneValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Clears all update flags, so later reads treat every 8-bit scene object as unchanged
		/// until PreProcessScene marks it again.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_ResetSceneUpdateFlags()
		{
			string strErrorMessage;


			try
			{
				this.m_wSceneObjectUpdateFlags = 0;
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ResetSceneUpdateFlags() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_IrAdaptSceneFunction(ref byte bCommand)
		{
			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_IrAdaptSceneFunction() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Writes the scene buffer into the current button's stored scene and persists the whole
		/// configuration. Entries still marked Undeleted, requested but never answered, take the
		/// previously stored value instead, so they keep their old content.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_StoreSceneValues()
		{
			byte bSceneNumber;
			byte bI;
			string strErrorMessage;


			try
			{
				if (this.m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						// The scene row is chosen by the low three bits of the current button's
						// function, as in load.
						bSceneNumber = (byte)((byte)(((StateMachineButton)m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance]).enFunction) & 0x07);

						#region combine scene values with scene buffer

						// load temp buffer to prevent overwriting of unchanged values by blocked scene requests due to busbusy
						for (bI = 0; bI < m_abTempBuffer.Length; bI++)
						{
							// The temp buffer holds the stored values used for entries that got no
							// answer.
							if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width1Bit)
							{
								m_abTempBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue1Bit;
							}
							else if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit)
							{
								m_abTempBuffer[bI] = (byte)m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue8Bit;
							}
							else throw new Exceptions.VisualStateInterfaceException("Unkown scene value datatype.");
						}

						// merge values
						for (bI = 0; bI < m_abTempBuffer.Length; bI++)
						{
							// keep the stored value only where a requested value never came
							if (m_abSceneBuffer[bI] == (byte)Configuration.SceneValue1Bit.SceneValueUndeleted)
							{
								// store data to buffer
								m_abSceneBuffer[bI] = m_abTempBuffer[bI];
							}
						}

						#endregion

						// save buffer to configuration
						for (bI = 0; bI < m_abSceneBuffer.Length; bI++)
						{
							// Every entry is written back, markers included, so a Locked or
							// Deleted marker is stored as that entry's value.
							if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width1Bit)
							{
								m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue1Bit = (Configuration.SceneValue1Bit)m_abSceneBuffer[bI];
							}
							else if (m_clSceneConfiguration.aclSceneValueObjects[bI].enSceneValueType == Configuration.SceneValueType.Width8Bit)
							{
								m_clSceneConfiguration.aclScenes[bSceneNumber][bI].enSceneValue8Bit = (Configuration.SceneValue8Bit)m_abSceneBuffer[bI];
							}
							else throw new Exceptions.VisualStateInterfaceException("Unkown scene value datatype.");
						}

						// The configuration is persisted on every store, including the store
						// triggered by DeleteSceneValues.
						m_clConfiguration.Write();
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_StoreSceneValues() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Finds the next 8-bit entry that is not Locked, starting at the cursor. It sends a read
		/// request for that entry's object, returns its index and moves the cursor past it. When no
		/// such entry remains, it returns the Busy status code.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_bRequestNextSceneObjectValue(out byte bReturnValue)
		{
			byte bObjectNumber;
			string strErrorMessage;


			// The caller also sees 0 when the method fails, since the catch sets no other value.
			bReturnValue = 0;


			try
			{
				// check all elements in buffer
				bObjectNumber = 0;
				// With objects [1-bit, Locked 8-bit, 8-bit] and cursor 0, entries 0 and 1 are
				// skipped, index 2 is requested and returned, and the cursor becomes 3; the next
				// call returns Busy.
				while (this.m_bCurrentSceneValue < this.m_clSceneConfiguration.aclSceneValueObjects.Length)
				{
					// check wether scene value shall be taken into account
					if (this.m_abSceneBuffer[m_bCurrentSceneValue] != (byte)Configuration.SceneValue1Bit.SceneValueLocked && (m_clSceneConfiguration.aclSceneValueObjects[this.m_bCurrentSceneValue].enSceneValueType != Configuration.SceneValueType.Width1Bit))
					{
						if (m_clSceneConfiguration.aclSceneValueObjects[this.m_bCurrentSceneValue].wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
						{
							// Object numbers are cut down to a byte for the BCU interface.
							bObjectNumber = (byte)m_clSceneConfiguration.aclSceneValueObjects[this.m_bCurrentSceneValue].wObjectReferenceExternal;
						}
						else throw new Exceptions.VisualStateInterfaceException("Invalid reference for scene value communication object.");

						break;
					}

					this.m_bCurrentSceneValue++;
				}

				// check for end of list
				if (this.m_bCurrentSceneValue >= this.m_clSceneConfiguration.aclSceneValueObjects.Length)
				{
					// all scene values processed
					bReturnValue = (byte)VisualStateInterface.Definitions.Common.StatusCodes.Busy;
				}
				else
				{
					// read current scene object
					m_clBcuInterface.ReadObjectValue(bObjectNumber);

					// advance to next scene object in list
					bReturnValue = this.m_bCurrentSceneValue++;
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bRequestNextSceneObjectValue() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Finds the next entry from the cursor that is neither Locked nor pending, of any width.
		/// It writes that entry's buffer value to its object, returns its index and moves the
		/// cursor past it; at the end it returns Busy.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_bWriteNextSceneObjectValue(out byte bReturnValue)
		{
			byte bObjectNumber;
			byte[] abObjectValue;
			string strErrorMessage;


			bReturnValue = 0;


			try
			{
				// check all elements in buffer
				bObjectNumber = 0;
				while (this.m_bCurrentSceneValue < this.m_clSceneConfiguration.aclSceneValueObjects.Length)
				{
					// check wether scene value shall be taken into account
					if (this.m_abSceneBuffer[m_bCurrentSceneValue] != (byte)Configuration.SceneValue1Bit.SceneValueLocked && this.m_abSceneBuffer[this.m_bCurrentSceneValue] != (byte)Configuration.SceneValue1Bit.SceneValueDeleted)
					{
						if (m_clSceneConfiguration.aclSceneValueObjects[this.m_bCurrentSceneValue].wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
						{
							bObjectNumber = (byte)m_clSceneConfiguration.aclSceneValueObjects[this.m_bCurrentSceneValue].wObjectReferenceExternal;
						}
						else throw new Exceptions.VisualStateInterfaceException("Invalid reference for scene value communication object.");

						break;
					}

					this.m_bCurrentSceneValue++;
				}

				// check for end of list
				if (this.m_bCurrentSceneValue >= this.m_clSceneConfiguration.aclSceneValueObjects.Length)
				{
					// all scene values processed
					bReturnValue = (byte)VisualStateInterface.Definitions.Common.StatusCodes.Busy;
				}
				else
				{
					// The write sends a one-byte value taken straight from the scene buffer.
					abObjectValue = new byte[]
					{
									this.m_abSceneBuffer[this.m_bCurrentSceneValue]
					};
					// The cursor is advanced only after the write, so a failed write leaves the
					// cursor on the same entry.
					m_clBcuInterface.WriteObjectValue(bObjectNumber, abObjectValue);

					// advance to next scene object in list
					bReturnValue = this.m_bCurrentSceneValue++;
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bWriteNextSceneObjectValue() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region IR

		private void m_clStateMachineInteractionUnit_Vs_IrAdaptButtonFunction(ref byte bCommand)
		{
			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_IrAdaptButtonFunction() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Actuator

		private void m_clStateMachineInteractionUnit_Vs_SetActuatorState(ref byte bCommand)
		{
			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_SetActuatorState() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Led

		/// <summary>
		/// Handles the LED of the current instance going off. A scene button reports Idle. A
		/// lockable button reports Released and, if set to send on unlock, re-sends the value of
		/// its relative object 0. An instance missing from the dictionary is ignored.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_SetLedOff()
		{
			Configuration.InteractionUnit clInteractionUnit;
			StateMachineButton clButton;
			byte bObjectNbr;
			byte bDummy;
			string strErrorMessage;


			try
			{
				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					if (this.m_clInteractionUnitsByInstances.TryGetValue(m_clInstanceMemoryInteractionUnit.bInstance, out clInteractionUnit) == true)
					{
						// check interaction unit type
						if (clInteractionUnit.GetType() == typeof(StateMachineButton))
						{
							clButton = (StateMachineButton)clInteractionUnit;

							#region Handle scene storing telegrams

							switch (clButton.enFunction)
							{
								case Configuration.ButtonFunction.Scene1:
								case Configuration.ButtonFunction.Scene2:
								case Configuration.ButtonFunction.Scene3:
								case Configuration.ButtonFunction.Scene4:
								case Configuration.ButtonFunction.Scene5:
								case Configuration.ButtonFunction.Scene6:
								case Configuration.ButtonFunction.Scene7:
								case Configuration.ButtonFunction.Scene8:
								case Configuration.ButtonFunction.SceneRecall:
								case Configuration.ButtonFunction.SceneRecallSave:

									// Only the scene functions raise the storing indication; other
									// functions fall through the switch.
									this.StoringSceneIndication(m_clInstanceMemoryInteractionUnit.bInstance, SceneInformation.Idle);
									break;
							}

							#endregion
							#region Handle lCD lock timer

							// Lock release is reported from here; the matching Locked indication
							// comes from SetLedOn.
							if (clButton.boLockable == true)
							{
								LockingIndication(m_clInstanceMemoryInteractionUnit.bInstance, Locking.LockingState.Released);

								if (clButton.boSendOnUnlock == true)
								{
									bObjectNbr = 0;
									bDummy = 0;
									// The value is read and written again through the
									// relative-object callbacks, so it goes out through the same
									// object mapping as any other write by this instance.
									m_clStateMachineInteractionUnit_Vs_bReadObjectValue(ref bObjectNbr, out bDummy);

									m_clStateMachineInteractionUnit_Vs_WriteObjectValue(ref bObjectNbr, ref bDummy);
								}
							}

							#endregion
						}
						else throw new Exceptions.VisualStateInterfaceException("Type not supported: " + clInteractionUnit.GetType());
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_SetLedOff() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Handles the LED of the current instance going on. For scene buttons, flashing mode 2
		/// reports the start of scene storing and mode 0 its end; for lockable buttons, mode 3
		/// reports Locked. Other modes raise nothing.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_SetLedOn(ref byte bFlashingMode, ref byte bColor)
		{
			Configuration.InteractionUnit clInteractionUnit;
			StateMachineButton clButton;
			string strErrorMessage;


			try
			{
				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					if (this.m_clInteractionUnitsByInstances.TryGetValue(m_clInstanceMemoryInteractionUnit.bInstance, out clInteractionUnit) == true)
					{
						// check interaction unit type
						if (clInteractionUnit.GetType() == typeof(StateMachineButton))
						{
							clButton = (StateMachineButton)clInteractionUnit;

							#region Handle scene storing telegrams

							switch (clButton.enFunction)
							{
								case Configuration.ButtonFunction.Scene1:
								case Configuration.ButtonFunction.Scene2:
								case Configuration.ButtonFunction.Scene3:
								case Configuration.ButtonFunction.Scene4:
								case Configuration.ButtonFunction.Scene5:
								case Configuration.ButtonFunction.Scene6:
								case Configuration.ButtonFunction.Scene7:
								case Configuration.ButtonFunction.Scene8:
								case Configuration.ButtonFunction.SceneRecall:
								case Configuration.ButtonFunction.SceneRecallSave:

									// Flashing mode 1 on a scene button raises no indication.
									switch (bFlashingMode)
									{
										case 2:
											this.StoringSceneIndication(m_clInstanceMemoryInteractionUnit.bInstance, SceneInformation.StoringStart);
											break;

										case 0:
											this.StoringSceneIndication(m_clInstanceMemoryInteractionUnit.bInstance, SceneInformation.StoringEnd);
											break;

										default:
											break;
									}
									break;
							}

							#endregion
							#region Handle lCD lock timer

							if (clButton.boLockable == true)
							{
								// Lock reporting reacts only to flashing mode 3.
								if (bFlashingMode == 3)
								{
									LockingIndication(m_clInstanceMemoryInteractionUnit.bInstance, Locking.LockingState.Locked);
								}
							}

							#endregion
						}
						else throw new Exceptions.VisualStateInterfaceException("Type not supported: " + clInteractionUnit.GetType());
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_SetLedOn() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_SetLedBrightness(ref byte bBrightness)
		{
			string strErrorMessage;


			try
			{
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_SetLedBrightness() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Peripheral

		/// <summary>
		/// Writes a one-byte value to the BCU object mapped from the relative object number. For a
		/// two-button BeamIT shutter it then queues a matching object event for the pair instance
		/// that shares its external object.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_WriteObjectValue(ref byte bObjectNumber, ref byte bValue)
		{
			byte bBcuObjectNumber;
			byte[] abObjectValue;
			StateMachineButton clButton;
			StateMachineEventInteractionUnit clEvent;
			Configuration.InteractionUnit clInteractionUnitPlus, clInteractionUnitMinus;
			string strErrorMessage;


			try
			{
				#region Write telegram to bus

				try
				{
					// Relative object 1 on a button whose external reference is 0x20 goes to BCU
					// object 0x21.
					bBcuObjectNumber = bMapObjectNumberInteractionUnit(bObjectNumber);

					abObjectValue = new byte[]
					{
						bValue
					};

					this.m_clBcuInterface.WriteObjectValue(bBcuObjectNumber, abObjectValue);
				}
				catch (Exceptions.InvalidObjectNumberException clException)
				{
					// Only InvalidObjectNumberException is caught here. A missing reference or a
					// sum above 0xFF just skips the write with a warning and the pair handling
					// below still runs, while other mapping errors abort the whole callback.
					this.m_clLogFile.WriteLine(this.ToString() + ".m_clStateMachineInteractionUnit_Vs_WriteObjectValue(); " + clException.Message, FileHandling.Logging.LogCategory.Warning);
					this.m_clLogFile.WriteLine(this.ToString() + ".m_clStateMachineInteractionUnit_Vs_WriteObjectValue(); object value has not been written: 0x" + bValue.ToString("X2"), FileHandling.Logging.LogCategory.Warning);
				}

				#endregion

				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						clButton = (StateMachineButton)this.m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance];
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");

				#region Two-button philosophy

				if (clButton.enControlPhilosophy == Configuration.ButtonControlPhilosophy.TwoButton && (clButton.enFunction == Configuration.ButtonFunction.ShutterUpBeamIT || clButton.enFunction == Configuration.ButtonFunction.ShutterDownBeamIT))
				{
					// init event
					clEvent = new StateMachineEventInteractionUnit();

					// Relative object 0 maps to the universal event and 1 to the shutter event;
					// any other number is an error and nothing is queued.
					switch (bObjectNumber)
					{
						case 0x00:

							clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_00_UNIVERSAL;
							break;

						case 0x01:

							clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_01_SHUTTER;
							break;

						default:

							throw new Exceptions.VisualStateInterfaceException("Unknown visual state relative objecet number: " + bObjectNumber.ToString("D"));
					}

					// The neighbour lookup wraps at 0 and 255 as in PreProcessGeneral, with the
					// upper neighbour checked first.
					this.m_clInteractionUnitsByInstances.TryGetValue((ushort)(byte)(m_clInstanceMemoryInteractionUnit.bInstance + 1), out clInteractionUnitPlus);
					this.m_clInteractionUnitsByInstances.TryGetValue((ushort)(byte)(m_clInstanceMemoryInteractionUnit.bInstance - 1), out clInteractionUnitMinus);

					try
					{
						if (clInteractionUnitPlus != null && clInteractionUnitPlus.wObjectReferenceExternal == this.m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance].wObjectReferenceExternal)
						{
							clEvent.bInstance = (byte)(m_clInstanceMemoryInteractionUnit.bInstance + 1);
							AddEvent(clEvent);
						}
						else if (clInteractionUnitMinus != null && clInteractionUnitMinus.wObjectReferenceExternal == this.m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance].wObjectReferenceExternal)
						{
							clEvent.bInstance = (byte)(m_clInstanceMemoryInteractionUnit.bInstance - 1);
							AddEvent(clEvent);
						}
						else throw new Exceptions.VisualStateInterfaceException("No valid shutter FAIR instance pair found.");
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}

				#endregion
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_WriteObjectValue() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Returns the value of a relative object for the current instance. The LOCK object comes
		/// from m_abLockObjectValues; any other number is mapped to a BCU object and read from the
		/// interface. On any failure it returns 0.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_bReadObjectValue(ref byte bObjectNumber, out byte bReturnValue)
		{
			byte bBcuObjectNumber;
			byte[] abObjectValue;
			string strErrorMessage;


			bReturnValue = 0;


			try
			{
				#region Read local objects

				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					if (bObjectNumber == (byte)VisualStateInterface.Definitions.InteractionUnit.SpecialVisualStateObjects.LOCK)
					{
						// PreProcessLock recorded this value for the instance.
						bReturnValue = this.m_abLockObjectValues[this.m_clInstanceMemoryInteractionUnit.bInstance];
					}
					else
					{
						#region Read BCU object

						bBcuObjectNumber = bMapObjectNumberInteractionUnit(bObjectNumber);

						// The value is taken from abGetObjectValue, not from a bus read request,
						// and only values up to one byte are accepted.
						abObjectValue = this.m_clBcuInterface.abGetObjectValue(bBcuObjectNumber);
						if (abObjectValue.Length <= 1)
						{
							bReturnValue = abObjectValue[0];
						}
						else throw new Exceptions.VisualStateInterfaceException("Only object width 1..8bit is supported.");

						#endregion
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");

				#endregion
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bReadObjectValue() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Thermostat

		private void m_clStateMachineInteractionUnit_Vs_ActuatorActionTimer(ref byte bEvent, ref uint dwTicks)
		{
			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ActuatorActionTimer() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Timer

		/// <summary>
		/// Turns a timed event request for the current instance into a queued event. At one tick or
		/// less the event is queued at once, except E_SCENE_TERMINATED, which goes to every Scene1
		/// to Scene8 button instead. Otherwise a one-shot timer is started, replacing any running
		/// timer for the instance, and the event is queued when it expires.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_ButtonActionTimer(ref byte bEvent, ref ushort wTicks)
		{
			StateMachineEventInteractionUnit clEvent;
			StateMachineEventInteractionUnit clEventSceneTerminatedBroadcast;
			uint dwTimeout;
			ActionTimerTrigger clTrigger, clOldTrigger;
			string strErrorMessage;


			try
			{
				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					// init event
					clEvent = new StateMachineEventInteractionUnit();
					clEvent.bInstance = m_clInstanceMemoryInteractionUnit.bInstance;
					clEvent.enEvent = (VisualStateInterface.Definitions.InteractionUnit.Events)bEvent;

					// One tick or less means no delay, so the event is queued directly instead of
					// through a timer.
					if (wTicks <= 1)
					{
						#region kill timer

						// add event
						if (clEvent.enEvent == VisualStateInterface.Definitions.InteractionUnit.Events.E_SCENE_TERMINATED)
						{
							// propagate scene termination event to all scene recall units
							foreach (Configuration.InteractionUnit clInteractionUnitIterator in this.m_clInteractionUnitsByInstances.Values)
							{
								// for safety reasons: check for valid interaction unit object
								if (clInteractionUnitIterator.GetType() == typeof(StateMachineButton))
								{
									// SceneRecall and SceneRecallSave buttons are not included,
									// and the current instance receives the event only if it is
									// itself one of the Scene1 to Scene8 buttons.
									switch (((StateMachineButton)clInteractionUnitIterator).enFunction)
									{
										case Configuration.ButtonFunction.Scene1:
										case Configuration.ButtonFunction.Scene2:
										case Configuration.ButtonFunction.Scene3:
										case Configuration.ButtonFunction.Scene4:
										case Configuration.ButtonFunction.Scene5:
										case Configuration.ButtonFunction.Scene6:
										case Configuration.ButtonFunction.Scene7:
										case Configuration.ButtonFunction.Scene8:

											// propagate
											clEventSceneTerminatedBroadcast = new StateMachineEventInteractionUnit();
											clEventSceneTerminatedBroadcast.bInstance = (byte)clInteractionUnitIterator.wStateMachineInstance; ;
											clEventSceneTerminatedBroadcast.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_SCENE_TERMINATED;

											AddEvent(clEventSceneTerminatedBroadcast);
											break;
									}
								}
							}
						}
						else
						{
							AddEvent(clEvent);
						}

						#endregion
					}
					else
					{
						#region create timer

						// 40 ticks give a timeout of 200 ms.
						dwTimeout = wTicks * m_cdwTickTimeSpan;

						// prove wether array entry for current instance already exists
						if (this.m_clRunningActionTimerTriggers.TryGetValue(clEvent.bInstance, out clOldTrigger) == true)
						{
							// delete old timers
							if (clOldTrigger.clTimer != null)
							{
								// One timer per instance: the still-running timer is disposed and
								// its entry removed, so the new request replaces it.
								clOldTrigger.clTimer.Dispose();
								clOldTrigger.clTimer = null;
							}

							// remove from trigger dictionary
							if (this.m_clRunningActionTimerTriggers.Remove(clOldTrigger.clEvent.bInstance) == false)
							{
								// for safety reason: throw exception to avoid another crash after dictionary is filled again
								throw new Exceptions.VisualStateInterfaceException("Instance: " + clOldTrigger.clEvent.bInstance + " could not be removed from the dictionary: m_clRunningActionTimerTriggers");
							}

							this.m_clLogFile.WriteLine(this.ToString() + ".m_clStateMachineInteractionUnit_Vs_ButtonActionTimer(); still running old timer disposed; event: " + ((StateMachineEventInteractionUnit)((ActionTimerTrigger)clOldTrigger).clEvent).enEvent + "; instance: " + clOldTrigger.clEvent.bInstance, FileHandling.Logging.LogCategory.Information);
						}

						// init trigger
						clTrigger = new ActionTimerTrigger();
						clTrigger.clEvent = clEvent;
						clTrigger.clTimer = null;

						// store action timer trigger in running timer array
						try
						{
							// The entry is added before the timer is created, so the expiry
							// handler always finds the entry to remove.
							this.m_clRunningActionTimerTriggers.Add(clTrigger.clEvent.bInstance, clTrigger);
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Instance: " + clTrigger.clEvent.bInstance + " already exists in the dictionary: m_clRunningActionTimerTriggers", clException);
						}

						// setup timer callback
						clTrigger.clTimer = new Timer(this.m_clCallbackButtonActionTimer, clTrigger, dwTimeout, Timeout.Infinite);

						#endregion
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_ButtonActionTimer() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_IrActionTimer(ref byte bEvent, ref ushort wTicks)
		{
			string strErrorMessage;


			try
			{
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_IrActionTimer() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Programming

		private void m_clStateMachineInteractionUnit_Vs_bCheck2ndButton(out byte bReturnValue)
		{
			bReturnValue = 0;

			string strErrorMessage;


			try
			{
				bReturnValue = 0;
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bCheck2ndButton() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Logic

		private void m_clStateMachineInteractionUnit_Vs_bCheckLogicFunction(ref byte bSwitchObject, ref byte bLogicObject, out byte bReturnValue)
		{
			bReturnValue = 0;

			string strErrorMessage;


			try
			{
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bCheckLogicFunction() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Local data

		private void m_clStateMachineInteractionUnit_Vs_IrSetLockTimer(ref ushort wLockTime)
		{
			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_IrSetLockTimer() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Returns bValue of the current instance's button, or 0 when Process is not running or the
		/// instance is unknown.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_bGetButtonValue(out byte bReturnValue)
		{
			bReturnValue = 0;


			string strErrorMessage;


			try
			{
				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						bReturnValue = ((StateMachineButton)m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance]).bValue;
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bGetButtonValue() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Returns bSceneNumber of the current instance's button, with the same fallback to 0.
		/// </summary>
		private void m_clStateMachineInteractionUnit_Vs_bGetSceneNumber(out byte bReturnValue)
		{
			bReturnValue = 0;


			string strErrorMessage;


			try
			{
				if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
				{
					try
					{
						bReturnValue = ((StateMachineButton)m_clInteractionUnitsByInstances[m_clInstanceMemoryInteractionUnit.bInstance]).bSceneNumber;
					}
					catch (KeyNotFoundException clException)
					{
						throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
					}
				}
				else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bGetSceneNumber() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_bGetActuatorState(out byte bReturnValue)
		{
			bReturnValue = 0;


			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bGetActuatorState() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_wIrGetLockTimer(out ushort wReturnValue)
		{
			wReturnValue = 0;


			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_wIrGetLockTimer() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_bIrGetButtonFunction(out byte bReturnValue)
		{
			bReturnValue = 0;


			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bIrGetButtonFunction() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		private void m_clStateMachineInteractionUnit_Vs_bCheckRemoteActivity(out byte bReturnValue)
		{
			bReturnValue = 0;


			string strErrorMessage;


			try
			{
				throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_Vs_bCheckRemoteActivity() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
	}
}
