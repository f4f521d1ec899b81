using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.UIControls
{
    /// <summary>
    /// Wraps the shell progress dialog through COM. The owner stays disabled from Start until Stop
    /// or Dispose. After Dispose every member does nothing, or returns false.
    /// </summary>
    public class ProgressDialog : IProgressNotify, IDisposable
    {
        #region Types and Constants

        private const int SW_SHOW = 5;

        // Options for LoadLibraryEx, can be used in any combination.
        [Flags]
        private enum LoadLibraryExFlags : uint
        {
            DontResolveDllReferences = 1,
            LoadLibraryAsDatafile = 2,
            LoadWithAlteredSearchPath = 8,
            LoadIgnoreCodeAuthzLevel = 16
        }

        #endregion

        #region DllImports

        // Can be used to load a library into the process's address space, since we're not actually calling any methods
        // of the library we're only using it for the resource inside.
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr LoadLibraryEx([MarshalAs(UnmanagedType.LPTStr)]string lpFileName, IntPtr hFile, LoadLibraryExFlags dwFlags);

        // Free a handle to a dynamic-link library (DLL) module. If the reference count for the DLL module reaches zero,
        // the module is unloaded from the address space of the calling process and the handle is no longer valid.
        [DllImport("kernel32", SetLastError = true)]
        static extern void FreeLibrary(IntPtr hInst);

        // Display a window.
        [DllImport("user32")]
        private static extern void ShowWindow(IntPtr hwnd, int nCmdShow);

        #endregion

        #region Member-Variables

        // Handle to progress dialog.
        private ShellProgressDialog m_clShellProgressDialog;

        // Owner of progress dialog.
        private Control m_clOwner;

        // Indicates whether Dispose() has already been called.
        private bool m_boDisposed;

        // Handle of Shell32.dll (contains "animation-resource")
        private IntPtr m_hInstShell32;

        // Generic animation.
        private ProgressAnimation m_enAnimation;

        // Dialog title.
        private string m_strTitle;

        // Show dialog right away when started.
        private bool m_boShowImmediately;

        #endregion

        #region Con-/Destructors

        public ProgressDialog()
        {
            m_clShellProgressDialog = new ShellProgressDialog();
            m_boDisposed            = false;
            m_hInstShell32          = IntPtr.Zero;
            m_enAnimation           = ProgressAnimation.None;
        }

        ~ProgressDialog()
        {
            // Only the native module handle is released here; the UI control and the COM object
            // belong to other threads and are left to their own finalization.
            if (!m_boDisposed && m_hInstShell32 != IntPtr.Zero)
            {
                FreeLibrary(m_hInstShell32);
                m_hInstShell32 = IntPtr.Zero;
            }
        }
        #endregion

        #region IProgressNotify iplementation

        public void Start(Control clOwner)
        {
            if ( m_clShellProgressDialog != null )
            {
                // Create a new ProgressBar.
                ((IShellProgressDialog)m_clShellProgressDialog).StartProgressDialog(clOwner.Handle, null, ShellPropDialogFlags.PROGDLG_NOTIME | ShellPropDialogFlags.PROGDLG_NOMINIMIZE, IntPtr.Zero);

                m_clOwner = clOwner;
                if (m_clOwner != null)
                {
                    m_clOwner.Enabled = false;
                }

                // The shell may wait before it shows the dialog; this forces its window visible
                // now.
                if (m_boShowImmediately)
                {
                    ShowDialog();
                }
            }
        }

        public void Stop()
        {
            if ( m_clShellProgressDialog != null )
            {
                // Re-enables the owner before the shell dialog closes. Before any Start the owner
                // is null and stays untouched.
                if ( m_clOwner != null )
                {
                    m_clOwner.Enabled = true;
                }

                // Stop the ProgressBar.
                ((IShellProgressDialog)m_clShellProgressDialog).StopProgressDialog();
            }
        }

        public ProgressAnimation Animation
        {
            get
            {
                return m_enAnimation;
            }
            set
            {
                m_enAnimation = value;
                if (m_clShellProgressDialog != null)
                {
                    // None clears the animation without loading shell32.
                    if (m_enAnimation == ProgressAnimation.None)
                    {
                        ((IShellProgressDialog)m_clShellProgressDialog).SetAnimation(IntPtr.Zero, 0);
                    }
                    else
                    {
                        // shell32 is loaded once, as a data file, only so its animation resources
                        // can be read. The handle is reused for later changes and freed in
                        // Dispose.
                        if ( m_hInstShell32 == IntPtr.Zero )
                        {
                            m_hInstShell32 = LoadLibraryEx("shell32.dll", IntPtr.Zero, LoadLibraryExFlags.DontResolveDllReferences | LoadLibraryExFlags.LoadLibraryAsDatafile );
                        }
                        ((IShellProgressDialog)m_clShellProgressDialog).SetAnimation(m_hInstShell32, (uint)m_enAnimation);
                    }
                }
            }
        }

        public string Title
        {
            get 
            {
                return m_strTitle; 
            }
            set
            {
                m_strTitle = value;
                if (m_clShellProgressDialog != null)
                {
                    ((IShellProgressDialog)m_clShellProgressDialog).SetTitle(m_strTitle);
                }
            }
        }

        public bool ShowImmediately
        {
            get
            {
                return m_boShowImmediately;
            }
            set
            {
                m_boShowImmediately = value;
                // Setting true while a dialog exists shows it at once, even before Start.
                if (value && m_clShellProgressDialog != null)
                {
                    ShowDialog();
                }
            }
        }
	    
	    #endregion
        
        #region Public methods

        // Set the position of the progress bar.
        public void SetProgress(int sdwCurrent, int sdwTotal)
        {
            // The values are cast to uint, so a negative value wraps, for example -1 becomes
            // 4294967295.
            if ( m_clShellProgressDialog != null )
            {
                ((IShellProgressDialog)m_clShellProgressDialog).SetProgress((uint)sdwCurrent,(uint) sdwTotal);
            }

            // Pumps messages so the dialog repaints and cancel clicks register while work runs on
            // this thread. Other UI events can also run during this call.
            Application.DoEvents();
        }


        // Set the caption of the lower progress text area, the one that normally displays the time remaining.  
        // This can be used to display the progress text.
        public void SetText(string strText)
        {
            if ( m_clShellProgressDialog != null )
            {
                ((IShellProgressDialog)m_clShellProgressDialog).SetLine(2, strText, true, IntPtr.Zero);
            }
        }


        // Returns true if the user has pressed the cancel button.
        public bool HasUserCancelled
        {
            get
            {
                return m_clShellProgressDialog != null && ((IShellProgressDialog)m_clShellProgressDialog).HasUserCancelled();
            }
        }

        #endregion

        #region Disposing

        public void Dispose()
        {
            if (!m_boDisposed)
            {
                // Stop must run before the COM object is released, so the owner is re-enabled.
                this.Stop();

                if (m_clShellProgressDialog != null)
                {
                    // ReleaseComObject applies only to a runtime callable wrapper.
                    if ( System.Runtime.InteropServices.Marshal.IsComObject( m_clShellProgressDialog ) )
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_clShellProgressDialog);
                    }

                    m_clShellProgressDialog = null;
                }

                if ( m_hInstShell32 != IntPtr.Zero )
                {
                    FreeLibrary(m_hInstShell32);
                    m_hInstShell32 = IntPtr.Zero;
                }

                m_boDisposed = true;
                // Already cleaned up, so the finalizer is not needed.
                System.GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region Private methods

        private void ShowDialog()
        {
            try
            {
                // The cast queries the COM object for IOleWindow. Any failure is swallowed, so
                // showing at once is best-effort.
                ComInterfaces.IOleWindow clOleWindow = (ComInterfaces.IOleWindow)m_clShellProgressDialog;

                IntPtr pHandle = IntPtr.Zero;
                clOleWindow.GetWindow(ref pHandle);
                if (pHandle != IntPtr.Zero)
                {
                    ShowWindow(pHandle, SW_SHOW);
                }
            }
            catch (Exception)
            {
                ; // do nothing
            }
        }
        #endregion
    }
}
