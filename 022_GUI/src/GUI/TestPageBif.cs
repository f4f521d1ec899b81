using System;
using System.Drawing;
using System.Windows.Forms;
using FileHandling.Logging;
using System.Threading;

namespace GUI
{
	/**
	* \brief Implements the gui of the page TestPageBif
	*
	*/
	public class TestPageBif : Form
	{
		Thread m_BifInterfaceThread;

		byte m_bObjectNumber;
		byte[] m_abObjectValue;
		uint m_dwIterationCount;

		// Variables for the visual gui.
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button clButtonClose;
		private System.Windows.Forms.Button clButtonWriteObjectValue;
		private System.Windows.Forms.TextBox clTextBoxObjectNumber;
		private System.Windows.Forms.TextBox clTextBoxObjectValue;
		private System.Windows.Forms.Label clLabelObjectNumber;
		private System.Windows.Forms.Label clLabelObjectValue;
		private System.Windows.Forms.Button clButtonWriteObjectValue10x;
		private System.Windows.Forms.Button clButtonSetObjectValue;
		private System.Windows.Forms.Button clButtonGetObjectValue;
		private System.Windows.Forms.Button clButtonReadObjectValue10x;
		private System.Windows.Forms.Button clButtonReadObjectValue;


		public TestPageBif()
		{
			InitializeComponent();
		}




		/**
		* \brief Will be called after the close button has been pressed.
		*
		* \param[in] sender
		* \param[in] e
		*/
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}




		/**
		* \brief Provides detailed information on an exception that has been thrown
		*        and will show the exception strings on the touch display, and the app
		*        log file.  This method is called asynchronously, since it will be
		*        called from within the BIF thread.
		*
		* \param[in] clException The exception that you need information on.
		*/
		private static void LogException( Exception clException )
		{
			Exception clInnerException = clException.InnerException;

			// Builds one line per exception in the chain, outermost first, each as "Type: Message"
			// followed by CRLF.
			string abExceptionString = clException.GetType().ToString() + ": " +
				clException.Message + "\r\n";

			while ( clInnerException != null )
			{
				abExceptionString += clInnerException.GetType().ToString() + ": ";
				abExceptionString += clInnerException.Message;
				abExceptionString += "\r\n";
				clInnerException = clInnerException.InnerException;
			}//while

			abExceptionString = "Unexpected Exception in the class TestPageBif: " +
				abExceptionString;

			// Write to the app log file.
			Program.clLogFile.WriteLine( abExceptionString, LogCategory.Error );

			// Then, show on the screen.
			MessageBox.Show( abExceptionString );

		}//LogException




		/**
		* \brief Writes the object value to the bus interface
		*        m_dwIterationCount times. Runs in the BIF thread.
		*/
		private void WriteObjectValue()
		{
			try
			{
				// An exception ends the loop, so with the 10x count the remaining iterations after
				// a failure are not attempted and only the first error is reported.
				for ( int i = 0; i < m_dwIterationCount; i++ )
				{

					Program.clBcuInterface.WriteObjectValue( m_bObjectNumber, m_abObjectValue ); ;
				}//for
			}
			catch ( Exception clException )
			{
				// BeginInvoke marshals the report onto the UI thread, since the log dialog must
				// not be shown from this worker thread; it also returns at once, so the worker
				// ends without waiting for the dialog.
				try
				{
					this.BeginInvoke(
						new ViewAndLogExceptionDelegate( LogException ),
						clException );
				}
				catch ( InvalidOperationException )
				{
					// The form has already been closed; there is no page left to report to.
				}
			}
		}//WriteObjectValue




		/**
* \brief Sets the object value at the bus interface
*        m_dwIterationCount times. Runs in the BIF thread.
*/
		private void SetObjectValue()
		{
			try
			{
				for( int i = 0; i < m_dwIterationCount; i++ )
				{

					Program.clBcuInterface.SetObjectValue( m_bObjectNumber, m_abObjectValue ); ;
				}
			}
			catch ( Exception clException )
			{
				try
				{
					this.BeginInvoke(
						new ViewAndLogExceptionDelegate( LogException ),
						clException );
				}
				catch ( InvalidOperationException )
				{
					// The form has already been closed; there is no page left to report to.
				}
			}
		}//SetObjectValue



		/**
* \brief Reads the object value from the bus interface
*        m_dwIterationCount times. Runs in the BIF thread.
*/
		private void ReadObjectValue()
		{
			try
			{
				for( int i = 0; i < m_dwIterationCount; i++ )
				{

					// As with the get, the read result is not used and only failures are shown.
					Program.clBcuInterface.ReadObjectValue( m_bObjectNumber );
				}
			}
			catch( Exception clException )
			{
				try
				{
					this.BeginInvoke(
						new ViewAndLogExceptionDelegate( LogException ),
						clException );
				}
				catch ( InvalidOperationException )
				{
					// The form has already been closed; there is no page left to report to.
				}
			}

		}//ReadObjectValue





		/**
* \brief Gets the object value from the bus interface
* m_dwIterationCount times. Runs in the BIF thread.
*/
		private void GetObjectValue()
		{
			try
			{
				for ( int i = 0; i < m_dwIterationCount; i++ )
				{
					// The returned value is discarded; only an exception from the call becomes
					// visible on this page.
					Program.clBcuInterface.abGetObjectValue( m_bObjectNumber );
				}
			}
			catch( Exception clException )
			{
				try
				{
					this.BeginInvoke(
						new ViewAndLogExceptionDelegate( LogException ),
						clException );
				}
				catch ( InvalidOperationException )
				{
					// The form has already been closed; there is no page left to report to.
				}
			}

		}//GetObjectValue





		/// <summary>
		/// Parses both text boxes into the fields read by the worker threads; it runs on the UI
		/// thread before any thread is started. Returns false if either box does not parse.
		/// </summary>
		private bool ParseParameters()
		{
			try
			{
				// The object number is decimal and must fit a byte, 0 to 255; "256" or an empty
				// box throws OverflowException or FormatException here.
				m_bObjectNumber = Byte.Parse( clTextBoxObjectNumber.Text,
					System.Globalization.NumberStyles.Integer );

				// A new array is created on each parse rather than reused, so a thread still
				// looping over the previous array is not affected by this write.
				m_abObjectValue = new byte[1];
				// The value is parsed as hex without a "0x" prefix, so "FF" gives 255 and "1"
				// gives 1; only a single byte is ever sent.
				m_abObjectValue[0] = Byte.Parse( clTextBoxObjectValue.Text,
					System.Globalization.NumberStyles.HexNumber );
				return true;

			}
			catch( Exception clException )
			{
				// A parse failure is reported asynchronously and false is returned, so write and
				// set start no thread; read and get still run with the last good object number.
				this.BeginInvoke(
					new ViewAndLogExceptionDelegate( LogException ),
					clException );
				return false;
			}

		}// ParseParameters





		private void clButtonWriteObjectValue_Click( object sender, System.EventArgs e )
		{
			if ( !ParseParameters() )
				return;

			// The count is set after parsing and before the thread starts; the worker reads it
			// only once it runs, so a second click before then changes the count the first thread
			// sees.
			m_dwIterationCount = 1;
			// Each click starts a fresh thread and overwrites the field, so several bus operations
			// can run at once and only the latest thread is referenced.
			m_BifInterfaceThread = new Thread( new ThreadStart( WriteObjectValue ) );
			m_BifInterfaceThread.Start();
		}

		private void clButtonWriteObjectValue10x_Click( object sender, System.EventArgs e )
		{
			if ( !ParseParameters() )
				return;

			m_dwIterationCount = 10;
			m_BifInterfaceThread = new Thread( new ThreadStart( WriteObjectValue ) );
			m_BifInterfaceThread.Start();
		}

		/**
		* \brief Handler of the button clButtonSetObjectValue \n\n
		* 
		* When the user clicks the button, this method will parse the
		* input fields and set the object value in a separate thread.
		*  
		* \param[in] sender 
		* \param[in] e 
		*/
		private void clButtonSetObjectValue_Click( object sender, System.EventArgs e )
		{
			if ( !ParseParameters() )
				return;

			m_dwIterationCount = 1;
			m_BifInterfaceThread = new Thread( new ThreadStart( SetObjectValue ) );
			m_BifInterfaceThread.Start();
		}

		private void clButtonReadObjectValue_Click( object sender, System.EventArgs e )
		{
			ParseParameters();

			m_dwIterationCount = 1;
			m_BifInterfaceThread = new Thread( new ThreadStart( ReadObjectValue ) );
			m_BifInterfaceThread.Start();
		}

		private void clButtonReadObjectValue10x_Click( object sender, System.EventArgs e )
		{
			ParseParameters();

			m_dwIterationCount = 10;
			m_BifInterfaceThread = new Thread( new ThreadStart( ReadObjectValue ) );
			m_BifInterfaceThread.Start();
		}



		/**
		* \brief Handler of the button clButtonGetObjectValue \n\n
		* 
		* When the user clicks the button, this method will parse the
		* input fields and get the object value in a separate thread.
		*  
		* \param[in] sender 
		* \param[in] e 
		*/
		private void clButtonGetObjectValue_Click( object sender, System.EventArgs e )
		{
			ParseParameters();

			m_dwIterationCount = 1;
			m_BifInterfaceThread = new Thread( new ThreadStart( GetObjectValue ) );
			m_BifInterfaceThread.Start();
		}



		//********************************************************************
		/**
		* \brief Clean up any resources being used.
		*
		* \param disposing True if managed resources should be disposed; otherwise, false.
		*/
		protected override void Dispose( bool disposing )
		{
			// components is never assigned in InitializeComponent, so this check stays false and
			// only the base dispose runs.
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/**
		* \brief Required method for Designer support - do not modify
		*        the contents of this method with the code editor.
		*/
		private void InitializeComponent()
		{
			this.clButtonClose = new System.Windows.Forms.Button();
			this.clButtonWriteObjectValue = new System.Windows.Forms.Button();
			this.clTextBoxObjectNumber = new System.Windows.Forms.TextBox();
			this.clTextBoxObjectValue = new System.Windows.Forms.TextBox();
			this.clLabelObjectNumber = new System.Windows.Forms.Label();
			this.clLabelObjectValue = new System.Windows.Forms.Label();
			this.clButtonWriteObjectValue10x = new System.Windows.Forms.Button();
			this.clButtonSetObjectValue = new System.Windows.Forms.Button();
			this.clButtonGetObjectValue = new System.Windows.Forms.Button();
			this.clButtonReadObjectValue10x = new System.Windows.Forms.Button();
			this.clButtonReadObjectValue = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// clButtonClose
			// 
			this.clButtonClose.Location = new System.Drawing.Point( 596, 373 );
			this.clButtonClose.Name = "clButtonClose";
			this.clButtonClose.Size = new System.Drawing.Size( 160, 41 );
			this.clButtonClose.TabIndex = 0;
			this.clButtonClose.Text = "Close";
			this.clButtonClose.Click += new System.EventHandler( this.btnClose_Click );
			// 
			// clButtonWriteObjectValue
			// 
			this.clButtonWriteObjectValue.Location = new System.Drawing.Point( 42, 37 );
			this.clButtonWriteObjectValue.Name = "clButtonWriteObjectValue";
			this.clButtonWriteObjectValue.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonWriteObjectValue.TabIndex = 2;
			this.clButtonWriteObjectValue.Text = "Write Object Value";
			this.clButtonWriteObjectValue.Click += new System.EventHandler( this.clButtonWriteObjectValue_Click );
			// 
			// clTextBoxObjectNumber
			// 
			this.clTextBoxObjectNumber.Location = new System.Drawing.Point( 674, 66 );
			this.clTextBoxObjectNumber.Name = "clTextBoxObjectNumber";
			this.clTextBoxObjectNumber.Size = new System.Drawing.Size( 82, 23 );
			this.clTextBoxObjectNumber.TabIndex = 4;
			this.clTextBoxObjectNumber.Text = "5";
			// 
			// clTextBoxObjectValue
			// 
			this.clTextBoxObjectValue.Location = new System.Drawing.Point( 674, 127 );
			this.clTextBoxObjectValue.Name = "clTextBoxObjectValue";
			this.clTextBoxObjectValue.Size = new System.Drawing.Size( 82, 23 );
			this.clTextBoxObjectValue.TabIndex = 5;
			this.clTextBoxObjectValue.Text = "1";
			// 
			// clLabelObjectNumber
			// 
			this.clLabelObjectNumber.Location = new System.Drawing.Point( 585, 37 );
			this.clLabelObjectNumber.Name = "clLabelObjectNumber";
			this.clLabelObjectNumber.Size = new System.Drawing.Size( 171, 26 );
			this.clLabelObjectNumber.Text = "Object Number (dec):";
			this.clLabelObjectNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// clLabelObjectValue
			// 
			this.clLabelObjectValue.Location = new System.Drawing.Point( 596, 98 );
			this.clLabelObjectValue.Name = "clLabelObjectValue";
			this.clLabelObjectValue.Size = new System.Drawing.Size( 160, 26 );
			this.clLabelObjectValue.Text = "Object Value (hex):";
			this.clLabelObjectValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// clButtonWriteObjectValue10x
			// 
			this.clButtonWriteObjectValue10x.Location = new System.Drawing.Point( 42, 98 );
			this.clButtonWriteObjectValue10x.Name = "clButtonWriteObjectValue10x";
			this.clButtonWriteObjectValue10x.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonWriteObjectValue10x.TabIndex = 11;
			this.clButtonWriteObjectValue10x.Text = "Write Object Value 10x";
			this.clButtonWriteObjectValue10x.Click += new System.EventHandler( this.clButtonWriteObjectValue10x_Click );
			// 
			// clButtonSetObjectValue
			// 
			this.clButtonSetObjectValue.Location = new System.Drawing.Point( 42, 159 );
			this.clButtonSetObjectValue.Name = "clButtonSetObjectValue";
			this.clButtonSetObjectValue.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonSetObjectValue.TabIndex = 12;
			this.clButtonSetObjectValue.Text = "Set Object Value";
			this.clButtonSetObjectValue.Click += new System.EventHandler( this.clButtonSetObjectValue_Click );
			// 
			// clButtonGetObjectValue
			// 
			this.clButtonGetObjectValue.Location = new System.Drawing.Point( 291, 159 );
			this.clButtonGetObjectValue.Name = "clButtonGetObjectValue";
			this.clButtonGetObjectValue.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonGetObjectValue.TabIndex = 15;
			this.clButtonGetObjectValue.Text = "Get Object Value";
			this.clButtonGetObjectValue.Click += new System.EventHandler( this.clButtonGetObjectValue_Click );
			// 
			// clButtonReadObjectValue10x
			// 
			this.clButtonReadObjectValue10x.Location = new System.Drawing.Point( 291, 98 );
			this.clButtonReadObjectValue10x.Name = "clButtonReadObjectValue10x";
			this.clButtonReadObjectValue10x.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonReadObjectValue10x.TabIndex = 14;
			this.clButtonReadObjectValue10x.Text = "Read Object Value 10x";
			this.clButtonReadObjectValue10x.Click += new System.EventHandler( this.clButtonReadObjectValue10x_Click );
			// 
			// clButtonReadObjectValue
			// 
			this.clButtonReadObjectValue.Location = new System.Drawing.Point( 291, 37 );
			this.clButtonReadObjectValue.Name = "clButtonReadObjectValue";
			this.clButtonReadObjectValue.Size = new System.Drawing.Size( 208, 41 );
			this.clButtonReadObjectValue.TabIndex = 13;
			this.clButtonReadObjectValue.Text = "Read Object Value";
			this.clButtonReadObjectValue.Click += new System.EventHandler( this.clButtonReadObjectValue_Click );
			// 
			// TestPageBif
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size( 798, 455 );
			this.Controls.Add( this.clButtonGetObjectValue );
			this.Controls.Add( this.clButtonReadObjectValue10x );
			this.Controls.Add( this.clButtonReadObjectValue );
			this.Controls.Add( this.clButtonSetObjectValue );
			this.Controls.Add( this.clButtonWriteObjectValue10x );
			this.Controls.Add( this.clLabelObjectValue );
			this.Controls.Add( this.clLabelObjectNumber );
			this.Controls.Add( this.clTextBoxObjectValue );
			this.Controls.Add( this.clTextBoxObjectNumber );
			this.Controls.Add( this.clButtonWriteObjectValue );
			this.Controls.Add( this.clButtonClose );
			this.Name = "TestPageBif";
			this.Text = "Test Page BcuInterface";
			this.ResumeLayout( false );

		}
		#endregion
	}// class TestPageBif

	
}// namespace GUI
