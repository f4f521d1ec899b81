/*
 * Restores and saves a form's position and, for sizable forms, its size in GlobalUserSettings,
 * under keys made of a per-instance prefix plus "Left", "Top", "Width" or "Height". When a
 * reference form is given, the position is stored as an offset from that form's top-left corner.
 * InitPosition and SavePosition therefore need the same reference form for the values to match. On
 * restore, the form is fitted to the working area of the screen it lands on.
 */
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Saves a form's position and size to the user settings and restores them.
	/// </summary>
	public class PersistAppearance
	{
        /// <summary>
        /// Prefix shared by all four settings keys, so each instance with its own prefix keeps
        /// separate values.
        /// </summary>
        private string m_strKey;

        public PersistAppearance(string strKey)
        {
            m_strKey = strKey;
        }

        #region Public Methods

        public void InitPosition(Form clForm)
        {
            InitPosition(clForm, null);
        }
        public void InitPosition(Form clForm, Form clRelativeTo)
        {
            // Only sizable border styles get a restored size; fixed-size forms keep their designed
            // dimensions.
            bool boResizable = (clForm.FormBorderStyle == FormBorderStyle.Sizable || clForm.FormBorderStyle == FormBorderStyle.SizableToolWindow);

            int iLeft = 0;
            int iTop = 0;

            if (clRelativeTo != null)
            {
                iLeft = clRelativeTo.Left;
                iTop = clRelativeTo.Top;
            }

            // The saved value is an offset. With a reference form at Left 100 and a stored 50, the
            // form goes to Left 150.
            clForm.Left = iLeft + (int)GlobalUserSettings.Get(m_strKey + "Left", clForm.Left);
            clForm.Top = iTop + (int)GlobalUserSettings.Get(m_strKey + "Top", clForm.Top);

            // This picks the screen the saved position lies on.
            Screen clCurrentScreen = Screen.FromControl(clForm);

            if (boResizable)
            {
                clForm.Width = (int)GlobalUserSettings.Get(m_strKey + "Width", clForm.Width);
                clForm.Height = (int)GlobalUserSettings.Get(m_strKey + "Height", clForm.Height);

                // Size is capped first, so the edge shifts below can bring the form back inside
                // the working area.
                if (clForm.Width >= clCurrentScreen.WorkingArea.Width)
                {
                    clForm.Width = clCurrentScreen.WorkingArea.Width;
                }
                if (clForm.Height >= clCurrentScreen.WorkingArea.Height)
                {
                    clForm.Height = clCurrentScreen.WorkingArea.Height;
                }
            }

            // For example, with a working-area Right of 1920 and a form Right of 2000, Left moves
            // back by 80.
            if (clForm.Right >= clCurrentScreen.WorkingArea.Right)
            {
                clForm.Left -= (clForm.Right - clCurrentScreen.WorkingArea.Right);
            }

            if (clForm.Bottom >= clCurrentScreen.WorkingArea.Bottom)
            {
                clForm.Top -= (clForm.Bottom - clCurrentScreen.WorkingArea.Bottom);
            }
        }

        public void SavePosition(Form clForm)
        {
            SavePosition(clForm, null);
        }
        public void SavePosition(Form clForm, Form clRelativeTo)
        {
            // Only the normal window state is saved, so maximized or minimized bounds never
            // overwrite the stored ones.
            if (clForm.WindowState == FormWindowState.Normal)
            {
                bool boResizable = (clForm.FormBorderStyle == FormBorderStyle.Sizable || clForm.FormBorderStyle == FormBorderStyle.SizableToolWindow);

                int iLeft = 0;
                int iTop = 0;

                if (clRelativeTo != null)
                {
                    iLeft = clRelativeTo.Left;
                    iTop = clRelativeTo.Top;
                }

                // Subtracting the reference corner reverses the addition in InitPosition.
                GlobalUserSettings.Set(m_strKey + "Left", (clForm.Left - iLeft));
                GlobalUserSettings.Set(m_strKey + "Top", (clForm.Top - iTop));

                if (boResizable)
                {
                    GlobalUserSettings.Set(m_strKey + "Width", clForm.Width);
                    GlobalUserSettings.Set(m_strKey + "Height", clForm.Height);
                }
            }
        }
        #endregion

    }
}
