/*
 * Supplies configuration to the state machine and maps its relative object numbers to BCU objects.
 * The static part packs the scene settings, and the dynamic part packs one instance's button
 * function and lock settings. The mapper adds a relative number to the current button's external
 * reference while Process is running.
 */
using System;
using System.Collections.Generic;

namespace VisualStateInterface
{
	public partial class StateMachine
	{
		/// <summary>
		/// The defaults of 0, 0 and 20 ticks remain if the scene configuration cannot be read.
		/// </summary>
		private void m_clStateMachineInteractionUnit_GetStaticConfiguration(out byte bLedBrightnessReduction, out byte bSceneFunc, out ushort wSceneDelay)
		{
			bLedBrightnessReduction = 0x00;
			bSceneFunc = 0x00;
			wSceneDelay = 20;

			string strErrorMessage;


			// Scene mode 1 with remote call 1 gives 0x04 | 0x80 = 0x84; a scene delay of 100 ms
			// gives 20 ticks, and 7 ms truncates to 1.
			try
			{
				// create scene function param
				bSceneFunc = (byte)((byte)m_clSceneConfiguration.enSceneMode << 2 | (byte)m_clSceneConfiguration.enSceneCallRemote << 7);

				// calculate static scene delay (when no interaction is required)
				wSceneDelay = (ushort)(m_clSceneConfiguration.bSceneDelay / m_cdwTickTimeSpan);
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_GetStaticConfiguration() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// For an instance not in the dictionary, every output stays at 0.
		/// </summary>
		private void m_clStateMachineInteractionUnit_GetDynamicConfiguration(ref byte bInstance, out byte bButtonFunc, out byte bButtonFuncExt, out byte bLedMode, out byte bButtonLockMode, out uint dwButtonLockEnable)
		{
			bButtonFunc = 0x00;
			bButtonFuncExt = 0x00;
			bLedMode = 0x00;
			bButtonLockMode = 0x00;
			dwButtonLockEnable = 0;

			Configuration.InteractionUnit clInteractionUnit;
			StateMachineButton clButton;
			string strErrorMessage;


			try
			{
				if (this.m_clInteractionUnitsByInstances.TryGetValue(bInstance, out clInteractionUnit) == true)
				{
					// check interaction unit type
					if (clInteractionUnit.GetType() == typeof(StateMachineButton))
					{
						#region Button

						// init button
						clButton = (StateMachineButton)clInteractionUnit;
						bButtonFunc = (byte)clButton.enFunction;

						// create lock behaviour parameter
						bButtonLockMode |= (byte)Definitions.InteractionUnit.LockMode.LEARN_MODE;
						// The lock behaviour sits above the two low bits, so behaviour 2 gives
						// 0x08, combined with LEARN_MODE. A lockable instance sets bit instance %
						// 32 of the enable mask, so instance 33 sets 0x00000002.
						bButtonLockMode |= (byte)((byte)clButton.enLockBehavior << 2);

						// prove wether interaction unit is effected
						if (clButton.boLockable == true)
						{
							// process lock-enabling object
							dwButtonLockEnable |= (uint)(1 << (bInstance % 32));
						}

						#endregion
					}
					else
					{
						// for additional unit interactions
						throw new Exceptions.VisualStateInterfaceException("Type not supported: " + clInteractionUnit.GetType());
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "m_clStateMachineInteractionUnit_GetDynamicConfiguration() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Throws InvalidObjectNumberException when the button has no external reference or the sum
		/// exceeds 0xFF, as reference 0xFF plus 1 giving 0x100 does; callers can catch this
		/// separately from other errors.
		/// </summary>
		private byte bMapObjectNumberInteractionUnit(byte bObjectNumber)
		{
			ushort wDummy;


			if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true)
			{
				try
				{
					// add mapping offset to visual state internal object ID
					wDummy = m_clInteractionUnitsByInstances[(ushort)m_clInstanceMemoryInteractionUnit.bInstance].wObjectReferenceExternal;
					if (wDummy != Configuration.InteractionUnit.cwInvalidReference)
					{
						wDummy += bObjectNumber;

						if (wDummy <= 0xFF)
						{
							return (byte)wDummy;
						}
						else throw new Exceptions.InvalidObjectNumberException("Object number could not be mapped successfully: " + wDummy + ", instance: " + m_clInstanceMemoryInteractionUnit.bInstance);
					}
					else throw new Exceptions.InvalidObjectNumberException("Object number could not be mapped successfully: " + wDummy + ", instance: " + m_clInstanceMemoryInteractionUnit.bInstance);
				}
				catch (KeyNotFoundException clException)
				{
					throw new Exceptions.VisualStateInterfaceException("Instance: " + this.m_clInstanceMemoryInteractionUnit.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
				}
			}
			else throw new Exceptions.VisualStateInterfaceException("Can not evaluate current state machine instance number, because state machine is not processing.");
		}
	}
}
