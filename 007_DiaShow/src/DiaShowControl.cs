using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using Configuration;

using FileHandling;
using FileHandling.Logging;

using DiaShow.Exceptions;

using ComparerCollection;

namespace DiaShow
{
	/// <summary>
	/// Shows the images of one folder in sorted order on a black, full-size picture box; a one-shot
	/// timer on a pool thread paces the changes.
	/// </summary>
	public class DiaShowControl : UserControl
	{
		/// <summary>
		/// Floor for the image change delay in ms; a smaller requested delay is raised to this
		/// value in SlideShow mode.
		/// </summary>
		public const int csdwImageChangeDelayMin	= 1000;

		private const string	m_cstrSearchPatternFilesOnlyJpg	= "*.jpg";
		private const string	m_cstrSearchPatternFilesOnlyPng	= "*.png";
		private const string	m_cstrSearchPatternFilesOnlyGif	= "*.gif";
		private const string	m_cstrSearchPatternFilesOnlyBmp	= "*.bmp";

		private const string	m_cstrDirectoryNameErrorMessages	= "ErrorImages";
		private const string	m_cstrFileNameImageOutOfMemory		= "OutOfMemory.jpg";
		private const string	m_cstrFileNameImageInvalidFormat	= "InvalidFormat.jpg";
		private const string	m_cstrFileNameLogFile				= "LogFile.txt";

		/// <summary>
		/// Event that is set when a mouse button is pressed down while the mouse cursor is over this control.
		/// </summary>
		public new event	MouseEventHandler		MouseDown;
		/// <summary>
		/// Event that is set when a mouse button is released while the mouse cursor is over this control.
		/// </summary>
		public new event	MouseEventHandler		MouseUp;

		private	StandByMode		m_enStandByMode;								///< stand by mode

		private	String[]		m_astrImageFiles;	///< list of all image files
		private	uint			m_dwCurrentImage;	///< number of current image
		private	int				m_sdwImageChangeDelay;	///< delay in ms until the next images is shown. 

		private TimerCallback	m_clShowImageTriggerCallback;
		private System.Threading.Timer	m_clShowImageTriggerTimer;

		private String			m_strDirectoryBase;			///< directory separator at the end. E.g.: "C:\"
		private String			m_strDirectoryImages;		///< directory separator at the end. E.g.: "C:\Images"

		private String			m_strFileImageOutOfMemory;		///< absolute file path. E.g.: "C:\ErrorImages\OutOfMemory.jpg"
		private String			m_strFileImageInvalidFormat;	///< absolute file path. E.g.: "C:\ErrorImages\InvalidFormat.jpg"

		private	FileLoggerTxt	m_clLogFile;					///< log file

		private	bool			m_boDisposed;					///< true if Dispose() was called

		///------------------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strDirectoryImages">Directory where the images are located (no subdirectories).</param>
		/// <param name="enStandByMode"></param>
		/// <param name="sdwImageChangeDelay">Delay in ms. Ignored if static picture mode is selected.</param>
		/// <param name="strDirectoryBase">Default value: Directory where the binary or the specified image directory is located.
		/// Image directory: Directory where all image files are located specified (parameter value of the advanced property page).</param>
		public DiaShowControl( String strDirectoryImages,
							   StandByMode enStandByMode, int sdwImageChangeDelay,
							   String strDirectoryBase,
							   LogLevel enLogLevel )
		{
			// Every failure is rethrown wrapped as DiaShowException, keeping the original as the
			// inner exception.
			try
			{
				// Initialize designer created user interface code.
				InitializeComponent();

				// Set properties of the picture box.
				m_clPictureBox.Dock			= DockStyle.Fill;
				m_clPictureBox.SizeMode		= PictureBoxSizeMode.CenterImage;
				m_clPictureBox.BackColor	= Color.Black;

				// Fails early, because Init enumerates this directory and would throw later
				// anyway.
				if ( Directory.Exists( strDirectoryImages ) )
				{
					m_strDirectoryImages = strDirectoryImages;
				}
				else
				{
					throw new DiaShowException( "The directory does not exist: " + strDirectoryImages );
				}

				switch ( enStandByMode )
				{
					case StandByMode.SlideShow:
						// Set delay.
						if ( sdwImageChangeDelay < csdwImageChangeDelayMin )
						{
							m_sdwImageChangeDelay = csdwImageChangeDelayMin;
						}
						else
						{
							m_sdwImageChangeDelay = sdwImageChangeDelay;
						}
					break;

					case StandByMode.StaticPicture:
						// Set delay.
						m_sdwImageChangeDelay = -1;
					break;

					default:
						throw new DiaShowException( "Not supported stand by mode: " + enStandByMode );
				}

				// Set stnad by mode.
				m_enStandByMode = enStandByMode;

				// Create screen saver application data directory (if not exists).
				if ( !Directory.Exists( strDirectoryBase ) )
				{
					Directory.CreateDirectory( strDirectoryBase );
				}
				// if ( !Directory.Exists( strDirectoryBase ) )

				// Set screen saver application data directory.
				m_strDirectoryBase = strDirectoryBase;

				// Get directory that contains the error message images. Create directory if it does not exist. 
				String strDirectoryErrorMessages = Path.Combine( m_strDirectoryBase, m_cstrDirectoryNameErrorMessages );
				if ( !Directory.Exists( strDirectoryErrorMessages ) )
				{
					Directory.CreateDirectory( strDirectoryErrorMessages );
				}
				// if ( !Directory.Exists( strDirectoryErrorMessages ) )

				// Get file path of the actual image for the error message "out of memory".
				m_strFileImageOutOfMemory = Path.Combine( strDirectoryErrorMessages, m_cstrFileNameImageOutOfMemory );
				// Both stock error pictures must exist up front, since ShowImage loads them as
				// fallbacks without any further check.
				if ( !File.Exists( m_strFileImageOutOfMemory ) )
				{
					throw new DiaShowException( "The file does not exist: " + m_strFileImageOutOfMemory );
				}
				// if ( !File.Exists( m_strFileImageOutOfMemory ) )

				// Get file path of the actual image for the error message "invalid image format".
				m_strFileImageInvalidFormat = Path.Combine( strDirectoryErrorMessages, m_cstrFileNameImageInvalidFormat );
				if ( !File.Exists( m_strFileImageInvalidFormat ) )
				{
					throw new DiaShowException( "The file does not exist: " + m_strFileImageInvalidFormat );
				}
				// if ( !File.Exists( m_strFileImageInvalidFormat ) )

				// Set values.
				m_astrImageFiles = null;
				m_dwCurrentImage = 0;

				// Create timer callback.
				m_clShowImageTriggerCallback = new TimerCallback( OnShowImageTrigger );
				// Set timer to null.
				m_clShowImageTriggerTimer = null;

				// Create log file file.
				m_clLogFile = new FileLoggerTxt( Path.Combine( strDirectoryBase, m_cstrFileNameLogFile ), enLogLevel );
				m_clLogFile.WriteLine( "-------------------------------------------------", LogCategory.LOG_CATEGORY_INF );
			}
			// try
			catch ( Exception e )
			{
				String	strMessage = "Creating dia show failed.";
				throw new DiaShowException( strMessage, e );
			}
			// catch ( Exception e )
		}
		// public DiaShowControl()

		///------------------------------------------------------
		/// <summary>
		/// Delegate for reporting exceptions to the base application thread.
		/// </summary>
		/// <param name="clException">Exception that occured.</param>
		public delegate void ExceptionOccuredEventHandler( Exception clException );

		/// <summary>
		/// Event that can be subscribed by the base application thread in order to receive exceptions.
		/// </summary>
		public event ExceptionOccuredEventHandler OnExceptionOccured;

		/// <summary>
		/// Raise exception event.
		/// </summary>
		/// <param name="clException">Exception that occured.</param>
		private void ExceptionOccured( Exception clException )
		{
			// Does nothing when no handler is subscribed, so errors from the timer thread are lost
			// silently.
			if ( OnExceptionOccured != null )
			{
				OnExceptionOccured( clException );
			}
			// if ( OnExceptionOccured != null )
		}
		// private void ExceptionOccured()

		///------------------------------------------------------
		/// <summary>
		/// Delegate for requesting termination of the current process to the base application thread.
		/// </summary>
		public delegate void TerminateRequestEventHandler();

		/// <summary>
		/// Event that can be subscribed by the base application thread in order to receive termination requests.
		/// </summary>
		public event TerminateRequestEventHandler OnTerminateRequest;

		/// <summary>
		/// Raise termination request event.
		/// </summary>
		private void TerminateRequest()
		{
			if ( OnTerminateRequest != null )
			{
				OnTerminateRequest();
			}
			// if ( OnTerminateRequest != null )
		}
		// TerminateRequest()

		///------------------------------------------------------
		/// <summary>
		/// Delegate for showing an image on the user interface thread.
		/// </summary>
		private delegate void ShowImageDelegate();

		///------------------------------------------------------
		/// <summary>
		/// Called when the picture box is clicked.
		/// </summary>
		/// <param name="sender">unused</param>
		/// <param name="e">unused</param>
		private void m_clPictureBox_Click( object sender, EventArgs e )
		{
			try
			{
				// Dispose the show image trigger.
				ShowImageTriggerDispose();

				// Request termination of the current process.
				TerminateRequest();
			}
			// try
			catch ( Exception clException )
			{
				String strMessage = "Handling picture box click event failed.";
				throw new DiaShowException( strMessage, clException );
			}
			// catch
		}
		// m_clPictureBox_Click()

		///------------------------------------------------------
		/// <summary>
		/// Dispose the show image trigger.
		/// </summary>
		private void ShowImageTriggerDispose()
		{
			try
			{
				// Dispose the show image trigger (if not disposed).
				if ( m_clShowImageTriggerTimer != null )
				{
					m_clShowImageTriggerTimer.Dispose();
					// Set handle to NULL for recognization of active timer.
					m_clShowImageTriggerTimer = null;
				}
				// if ( clShowImageTriggerTimer != null )
			}
			// try
			catch ( Exception clException )
			{
				const String strMessage = "Disposing show image trigger failed.";
				throw new DiaShowException( strMessage, clException );
			}
			// catch
		}
		// ShowImageTriggerDispose()

		///------------------------------------------------------
		/// <summary>
		/// Start the timer to update the screen with a new image. 
		///	A timer event is a trigger (command) to display a new image.
		/// </summary>
		/// <param name="sdwImageChangeDelay">Image change delay in ms. -1 means that there is no delay. Disables the timer.</param>
		private void ShowImageTrigger( int sdwImageChangeDelay )
		{
			try
			{
				// Dispose the show image trigger.
				ShowImageTriggerDispose();

				// Create the show image trigger. 
				m_clShowImageTriggerTimer = new System.Threading.Timer( m_clShowImageTriggerCallback,
														null, sdwImageChangeDelay, -1 );
			}
			// try
			catch ( Exception clException )
			{
				const String strMessage = "Starting show image trigger failed.";
				throw new DiaShowException( strMessage, clException );
			}
			// catch
		}
		// ShowImageTrigger()

		///------------------------------------------------------
		/// <summary>
		/// Called when the show image trigger is raised.
		/// </summary>
		/// <param name="clDummyObject">Unused parameter. null.</param>
		private void OnShowImageTrigger( object clDummyObject )
		{
			try
			{
				// Dispose the show image trigger.
				ShowImageTriggerDispose();

				// Continue only if the control was not disposed.
				if ( !m_boDisposed )
				{
					// Update the screen with a new image.
					Invoke( new ShowImageDelegate( ShowImage ) );
				}
				// if ( !m_boDisposed )
			}
			// try
			catch ( Exception e )
			{
				String	strMessage;

				strMessage = "OnShowImageTrigger() failed.";
				ExceptionOccured( new DiaShowException( strMessage, e ) );
			}
			// catch
		}
		// OnShowImageTrigger()

		///------------------------------------------------------
		/// <summary>
		///Loads the next image and shows it in full screen mode.
		///If the image is too large, it will be resized.
		/// </summary>
		private void ShowImage()
		{
			Bitmap		clSourceBitmap	= null;
			Bitmap		clTargetBitmap	= null;
			Graphics	clGraph			= null;

			// The image currently shown is disposed in the finally block after the new one is
			// assigned, so the picture box never holds a disposed image.
			Image		clOldImage		= m_clPictureBox.Image;

			try
			{
				try
				{
					// Set m_clCurrentImage to 0 if it is larger than m_astrImageFiles[]. 
					if ( m_dwCurrentImage >= m_astrImageFiles.Length )
					{
						m_dwCurrentImage = 0;
					}
					// if ( m_clCurrentImage >= m_astrImageFiles.Length )

					// Get current image name from list of image files.
					String	strCurrentImageFile = m_astrImageFiles[ m_dwCurrentImage ];

					// Do not load image if it does nt exist.
					if ( !File.Exists( strCurrentImageFile ) )
					{
						// Create and throw exception.
						String	strException = "File does not exist: " + strCurrentImageFile;
						throw new DiaShowException( strException );
					}
					// if ( !File.Exists( clCurrentImageFile ) )

					// Create a bitmap instance of the original image.
					try
					{
						// GDI+ reports a corrupt or unsupported file as ArgumentException and
						// sometimes as OutOfMemoryException, so each is mapped to its own stock
						// error picture.
						clSourceBitmap = new Bitmap( strCurrentImageFile );
					}
					catch ( ArgumentException )
					{
						m_clLogFile.WriteLine( this.ToString() + ".ShowImage(); invalid image format; file: " + strCurrentImageFile, LogCategory.LOG_CATEGORY_ERR );

						// Set file name.
						strCurrentImageFile = m_strFileImageInvalidFormat;

						// Replace original image by error image.
						clSourceBitmap = new Bitmap( strCurrentImageFile );
					}
					catch ( OutOfMemoryException )
					{
						m_clLogFile.WriteLine( this.ToString() + ".ShowImage(); too less memory to open image; file: " + strCurrentImageFile, LogCategory.LOG_CATEGORY_ERR );

						// Set file name.
						strCurrentImageFile = m_strFileImageOutOfMemory;

						// Replace original image by error image.
						clSourceBitmap = new Bitmap( strCurrentImageFile );
					}
					finally
					{
						// switch to the next image.
						m_dwCurrentImage++;
					}

					// If the image is larger than the picture box, resize the image.
					if ( clSourceBitmap.Width > m_clPictureBox.Width || clSourceBitmap.Height > m_clPictureBox.Height )
					{
						m_clLogFile.WriteLine( this.ToString() + ".ShowImage(); resizing; source resolution: "
								+ clSourceBitmap.Width + " x "
								+ clSourceBitmap.Height + "; file: " + strCurrentImageFile,
								LogCategory.LOG_CATEGORY_INF );

						// Resize the image and get a new image.
						float flSourceResolution = (float)clSourceBitmap.Width / (float)clSourceBitmap.Height;
						float flTargetResolution = (float)m_clPictureBox.Width / (float)m_clPictureBox.Height;
						int		sdwTargetWidth;
						int		sdwTargetHeight;
						if ( flSourceResolution >= flTargetResolution )
						{
							sdwTargetWidth = m_clPictureBox.Width;
							// Integer arithmetic multiplies before dividing so the result is not
							// truncated to zero; the result is rounded down.
							sdwTargetHeight = clSourceBitmap.Height * sdwTargetWidth / clSourceBitmap.Width;
						}
						// if ( flSourceResolution >= flTargetResolution )
						else
						{
							sdwTargetHeight = m_clPictureBox.Height;
							sdwTargetWidth = clSourceBitmap.Width * sdwTargetHeight / clSourceBitmap.Height;
						}
						// else // if ( flSourceResolution >= flTargetResolution )

						Rectangle clSourceRectangle = new Rectangle( 0, 0, clSourceBitmap.Width, clSourceBitmap.Height );
						Rectangle clTargetRectangle = new Rectangle( 0, 0, sdwTargetWidth, sdwTargetHeight );
						clTargetBitmap = new Bitmap( clTargetRectangle.Width, clTargetRectangle.Height );
						clGraph = Graphics.FromImage( clTargetBitmap );
						clGraph.DrawImage( clSourceBitmap, clTargetRectangle, clSourceRectangle, GraphicsUnit.Pixel );
					}
					// if ( clBitmap.Width > this.Width ||clBitmap.Height > this.Height )
					else
					{
						m_clLogFile.WriteLine( this.ToString() + ".ShowImage(); no resizing; source resolution: "
								+ clSourceBitmap.Width + " x "
								+ clSourceBitmap.Height + "; file: " + strCurrentImageFile,
								LogCategory.LOG_CATEGORY_INF );

						// Create a copy of the bitmap.
						clTargetBitmap = new Bitmap( clSourceBitmap );
					}
					// else // if ( clBitmap.Width > this.Width ||clBitmap.Height > this.Height )

					// Show the image.
					m_clPictureBox.Image = clTargetBitmap;

					// Start timer, to show next image after a delay.
					ShowImageTrigger( m_sdwImageChangeDelay );
				}
				// try
				catch ( Exception e )
				{
					String	strMessage = "Showing image failed.";
					ExceptionOccured( new DiaShowException( strMessage, e ) );
				}
				// catch
			}
			finally
			{
				// Dispose old image.
				if ( clOldImage != null && m_clPictureBox.Image != clOldImage )
				{
					clOldImage.Dispose();
					clOldImage = null;
				}
				// if ( clOldImage != null )

				// Dispose source bitmap,
				if ( clSourceBitmap != null )
				{
					clSourceBitmap.Dispose();
					clSourceBitmap = null;
				}
				// if ( clSourceBitmap != null )

				// Dispose graphics.
				if ( clGraph != null )
				{
					clGraph.Dispose();
					clGraph = null;
				}
				// if ( clGraph != null )
			}
		}
		// private void ShowImage()

		///------------------------------------------------------
		/// <summary>
		/// Start the dia show.
		/// </summary>
		public void Init()
		{
			try
			{
				// Get all image file paths.
				String[] astrFilesJpg = Directory.GetFiles( m_strDirectoryImages, m_cstrSearchPatternFilesOnlyJpg );
				String[] astrFilesPng = Directory.GetFiles( m_strDirectoryImages, m_cstrSearchPatternFilesOnlyPng );
				String[] astrFilesGif = Directory.GetFiles( m_strDirectoryImages, m_cstrSearchPatternFilesOnlyGif );
				String[] astrFilesBmp = Directory.GetFiles( m_strDirectoryImages, m_cstrSearchPatternFilesOnlyBmp );

				// Concatenate images.
				m_astrImageFiles = new String[ astrFilesJpg.Length + astrFilesPng.Length + astrFilesGif.Length + astrFilesBmp.Length ];
				Array.Copy( astrFilesJpg, 0, m_astrImageFiles, 0, astrFilesJpg.Length );
				Array.Copy( astrFilesPng, 0, m_astrImageFiles, astrFilesJpg.Length, astrFilesPng.Length );
				Array.Copy( astrFilesGif, 0, m_astrImageFiles, astrFilesJpg.Length + astrFilesPng.Length, astrFilesGif.Length );
				Array.Copy( astrFilesBmp, 0, m_astrImageFiles, astrFilesJpg.Length + astrFilesPng.Length + astrFilesGif.Length, astrFilesBmp.Length );

				// Sort file paths.
				Array.Sort<String>( m_astrImageFiles, new ComparerFileNameAscending() );

				// Check if there is more than one image.
				if ( m_astrImageFiles.Length > 0 )
				{
					m_clLogFile.WriteLine( this.ToString() + ".Init(); mode: " + m_enStandByMode + "; number of images: " + m_astrImageFiles.Length, LogCategory.LOG_CATEGORY_INF );

					// Set active image to the first image.
					m_dwCurrentImage = 0;

					// Show the image immediately.
					ShowImageTrigger( 0 );
				}
				else
				{
					m_clLogFile.WriteLine( this.ToString() + ".Init(); mode: " + m_enStandByMode + "; no images found", LogCategory.LOG_CATEGORY_WAR );
				}
			}
			// try
			catch ( Exception e )
			{
				String	strMessage = "Initializing dia show failed.";
				throw new DiaShowException( strMessage, e );
			}
			// catch
		}
		// public void Init()

		///------------------------------------------------------
		/// <summary>
		/// Implementiert die für neue System-konforme Objekte notwendige Funktion Dispose(),
		/// welche ebenfalls die Destruktoren-Funktion implizit aufruft.
		/// </summary>
		public new void Dispose()
		{
			// Dispose objects of base class.
			base.Dispose( true );

			// Enable detection of incorrect use of Dispose(bool) method.
			m_boDisposed = true;
		}
		// public void Dispose()

		/// <summary>
		/// Raise mouse down event.
		/// </summary>
		private void m_clPictureBox_MouseDown(object sender, MouseEventArgs e)
		{
			// Call event handler to raise an event for the client.
			if ( MouseDown != null )
			{
				// Re-raised with this control as the sender, so subscribers see the control and
				// not the inner picture box.
				MouseDown( this, e );
			}
		}
		/// <summary>
		/// Raise mouse up event.
		/// </summary>
		private void m_clPictureBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Call event handler to raise an event for the client.
			if ( MouseUp != null )
			{
				MouseUp( this, e );
			}
		}

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_clPictureBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// m_clPictureBox
			// 
			this.m_clPictureBox.Location = new System.Drawing.Point(130, 85);
			this.m_clPictureBox.Name = "m_clPictureBox";
			this.m_clPictureBox.Size = new System.Drawing.Size(285, 249);
			this.m_clPictureBox.Click += new System.EventHandler(this.m_clPictureBox_Click);
			this.m_clPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_clPictureBox_MouseDown);
			this.m_clPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_clPictureBox_MouseUp);
			// 
			// DiaShowControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.m_clPictureBox);
			this.Name = "DiaShowControl";
			this.Size = new System.Drawing.Size(456, 357);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.PictureBox m_clPictureBox;
	}
	// class DiaShowControl
}
// namespace DiaShow
