/*
 * Drives the RST and TCK lines through native calls into a hardware library bound with DllImport.
 * Each public method makes one pass through GpioSet, which creates a descriptor for a direction,
 * activates the pin number on it, writes a state and closes the descriptor again, so no handle is
 * kept between calls. Any failure in that pass, such as a zero descriptor or a failing return
 * code, becomes a GpioInterfaceExeption. Each public method wraps that in a further one naming the
 * pin and the action.
 */
namespace XScale
{
	using System;
	using System.Runtime.InteropServices;

	using XScale.Exceptions;

	public static class
	GpioInterface
	{
		// library filename
		const string
		cstrDllImportFile = "MNCFHWLib.dll";

		/// <summary>
		/// GPIO numbers passed to GPIOActivate; GpioSet casts them to byte, which then widens to
		/// the uint parameter.
		/// </summary>
		internal enum Pinning : byte
		{
			GpioNumberRst = 52
			,
			GpioNumberTck = 48
		}

		/// <summary>
		/// GpioInput is 0 and GpioOutput follows as 1; the value becomes the mode argument of
		/// GPIOCreate.
		/// </summary>
		internal enum DirectionMode : byte
		{
			GpioInput = 0x00
			,
			GpioOutput
		}

		internal enum CompletionCode : sbyte
		{
			Failed = -1
			,
			Success = 1
		}

		// native functions of the hardware library
		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIOCreate")]
		internal extern static uint GPIOCreate ( uint dwMode );

		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIOActivate")]
		internal extern static int GPIOActivate ( uint dwHandle, uint dwGpioNumber );

		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIOSet")]
		internal extern static int GPIOSet ( uint dwHandle, bool boState );

		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIOGet")] 
		internal extern static int GPIOGet ( uint dwHandle );

		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIODeActivate")] 
		internal extern static int GPIODeActivate ( uint dwHandle );

		[DllImport(GpioInterface.cstrDllImportFile, EntryPoint="GPIOClose")] 
		internal extern static int GPIOClose ( uint dwHandle );

		private static void
		GpioSet ( GpioInterface.Pinning  enGpioNumber, bool boGpioState, GpioInterface.DirectionMode enGpioDirection )
		{
			// A descriptor of 0 means creation failed; the try/finally is only entered for a
			// nonzero one, so no close is attempted in that case.
			uint
			uiGpioDesc = GpioInterface.GPIOCreate((byte)enGpioDirection);

			if (uiGpioDesc != 0)
			{
				try
				{
					// Activation counts only an exact return of 1 as success, while the set below
					// fails only on -1, so any other set return passes.
					if (GpioInterface.GPIOActivate(uiGpioDesc, (byte)enGpioNumber) == 1)
					{
						if (GpioInterface.GPIOSet(uiGpioDesc, boGpioState) == -1)
							throw new GpioInterfaceExeption("GPIO state could not be set.");
					}
					else
						throw new GpioInterfaceExeption("GPIO could not be activated.");				
				}
				finally
				{
					// The descriptor is closed whether activation and set succeed or throw; an
					// exception raised here takes the place of any one already in flight.
					if (GpioInterface.GPIOClose(uiGpioDesc) == -1)
						throw new GpioInterfaceExeption("GPIO could not be closed.");	
				}
			}
			else 
				throw new GpioInterfaceExeption("GPIO could not be created.");
		}

		public static void
		RstPinSet ()
		{
			try
			{
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberRst, true,  GpioInterface.DirectionMode.GpioOutput);
			}
			catch ( Exception exThrown )
			{
				// Every exception, including a GpioInterfaceExeption from GpioSet, is wrapped, so
				// the caller sees the pin and action first and the low-level cause as
				// InnerException.
				string
				strMessage = "Setting RST pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);
			}
		}

		public static void
		RstPinClear ()
		{
			try
			{
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberRst, false,  GpioInterface.DirectionMode.GpioOutput);
			}
			catch ( Exception exThrown )
			{
				string
				strMessage = "Clearing RST pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);				
			}
		}

		// set as input, leaving the output value unchanged
		public static void
		RstPinRelease ()
		{
			try
			{
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberRst, false,  GpioInterface.DirectionMode.GpioInput);
			}
			catch ( Exception exThrown )
			{
				string
				strMessage = "Releasing RST pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);				
			}
		}

		public static void
		TckPinSet ()
		{
			try
			{
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberTck, true,  GpioInterface.DirectionMode.GpioOutput);
			}
			catch ( Exception exThrown )
			{
				string
				strMessage = "Setting TCK pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);				
			}
		}

		public static void
		TckPinClear ()
		{
			try
			{
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberTck, false,  GpioInterface.DirectionMode.GpioOutput);
			}
			catch ( Exception exThrown )
			{
				string
				strMessage = "Clearing TCK pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);				
			}
		}

		// set as input, leaving the output value unchanged
		public static void
		TckPinRelease ()
		{
			try
			{
				// Same create, activate, set and close pass as RstPinRelease, but on pin 48 with
				// input direction and state false.
				GpioInterface.GpioSet(GpioInterface.Pinning.GpioNumberTck, false,  GpioInterface.DirectionMode.GpioInput);
			}
			catch ( Exception exThrown )
			{
				string
				strMessage = "Releasing TCK pin failed.";

				throw new GpioInterfaceExeption(strMessage, exThrown);				
			}
		}

	}	// GpioInterface

}	// namespace XScale
