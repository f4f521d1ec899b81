/*
 * Shows a dialog grid with one row per protectable page or system area and one checkbox column per
 * user, and writes the checked users back to the device model on OK. OnLoad calls Fill, which adds
 * the label column, then the administrator column (UserID 0), then the other users, then rows for
 * pages and system areas. m_aclPages records, in row order, the Page or area name behind each row,
 * and Save reads it by row index. The mouse handler and the ColumnChanged handler keep each row
 * consistent. An undo unit opened on load is committed on OK and discarded on Cancel.
 */
using System;
using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class PasswordProtectionMatrix : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid m_clDataGrid;
		private System.Data.DataTable m_clDataTable;
		private Device m_clDevice;
		/// <summary>
		/// Runs parallel to the table rows: entry i is the Page or the system-area name string for
		/// row i, so rows and entries must always be added together and in the same order.
		/// </summary>
		private System.Collections.ArrayList m_aclPages;
		private System.Windows.Forms.Button m_clOK;
		private System.Windows.Forms.Button m_clCancel;
		private PersistAppearance m_clPersistAppearance = new PersistAppearance("Protect");
		/// <summary>
		/// Non-null only from OnLoad (when undo is enabled) until OK or Cancel closes it.
		/// </summary>
		private ParentUndoUnit m_clParentUndoUnit;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label m_clAdministratorHint;
		private System.Windows.Forms.Label label2;

		public PasswordProtectionMatrix(Device clDevice)
		{
			InitializeComponent();
			m_clDevice = clDevice;
			m_aclPages = new System.Collections.ArrayList();
			m_clPersistAppearance.InitPosition(this);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PasswordProtectionMatrix));
			this.m_clDataGrid = new System.Windows.Forms.DataGrid();
			this.m_clOK = new System.Windows.Forms.Button();
			this.m_clCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.m_clAdministratorHint = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_clDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_clDataGrid
			// 
			this.m_clDataGrid.AccessibleDescription = resources.GetString("m_clDataGrid.AccessibleDescription");
			this.m_clDataGrid.AccessibleName = resources.GetString("m_clDataGrid.AccessibleName");
			this.m_clDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDataGrid.Anchor")));
			this.m_clDataGrid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDataGrid.BackgroundImage")));
			this.m_clDataGrid.CaptionFont = ((System.Drawing.Font)(resources.GetObject("m_clDataGrid.CaptionFont")));
			this.m_clDataGrid.CaptionText = resources.GetString("m_clDataGrid.CaptionText");
			this.m_clDataGrid.CaptionVisible = false;
			this.m_clDataGrid.DataMember = "";
			this.m_clDataGrid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDataGrid.Dock")));
			this.m_clDataGrid.Enabled = ((bool)(resources.GetObject("m_clDataGrid.Enabled")));
			this.m_clDataGrid.Font = ((System.Drawing.Font)(resources.GetObject("m_clDataGrid.Font")));
			this.m_clDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_clDataGrid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDataGrid.ImeMode")));
			this.m_clDataGrid.Location = ((System.Drawing.Point)(resources.GetObject("m_clDataGrid.Location")));
			this.m_clDataGrid.Name = "m_clDataGrid";
			this.m_clDataGrid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDataGrid.RightToLeft")));
			this.m_clDataGrid.Size = ((System.Drawing.Size)(resources.GetObject("m_clDataGrid.Size")));
			this.m_clDataGrid.TabIndex = ((int)(resources.GetObject("m_clDataGrid.TabIndex")));
			this.m_clDataGrid.Visible = ((bool)(resources.GetObject("m_clDataGrid.Visible")));
			this.m_clDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGridMouseDown);
			// 
			// m_clOK
			// 
			this.m_clOK.AccessibleDescription = resources.GetString("m_clOK.AccessibleDescription");
			this.m_clOK.AccessibleName = resources.GetString("m_clOK.AccessibleName");
			this.m_clOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clOK.Anchor")));
			this.m_clOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clOK.BackgroundImage")));
			this.m_clOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clOK.Dock")));
			this.m_clOK.Enabled = ((bool)(resources.GetObject("m_clOK.Enabled")));
			this.m_clOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clOK.FlatStyle")));
			this.m_clOK.Font = ((System.Drawing.Font)(resources.GetObject("m_clOK.Font")));
			this.m_clOK.Image = ((System.Drawing.Image)(resources.GetObject("m_clOK.Image")));
			this.m_clOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOK.ImageAlign")));
			this.m_clOK.ImageIndex = ((int)(resources.GetObject("m_clOK.ImageIndex")));
			this.m_clOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clOK.ImeMode")));
			this.m_clOK.Location = ((System.Drawing.Point)(resources.GetObject("m_clOK.Location")));
			this.m_clOK.Name = "m_clOK";
			this.m_clOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clOK.RightToLeft")));
			this.m_clOK.Size = ((System.Drawing.Size)(resources.GetObject("m_clOK.Size")));
			this.m_clOK.TabIndex = ((int)(resources.GetObject("m_clOK.TabIndex")));
			this.m_clOK.Text = resources.GetString("m_clOK.Text");
			this.m_clOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOK.TextAlign")));
			this.m_clOK.Visible = ((bool)(resources.GetObject("m_clOK.Visible")));
			this.m_clOK.Click += new System.EventHandler(this.OnOK);
			// 
			// m_clCancel
			// 
			this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
			this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
			this.m_clCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clCancel.Anchor")));
			this.m_clCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clCancel.BackgroundImage")));
			this.m_clCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_clCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clCancel.Dock")));
			this.m_clCancel.Enabled = ((bool)(resources.GetObject("m_clCancel.Enabled")));
			this.m_clCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clCancel.FlatStyle")));
			this.m_clCancel.Font = ((System.Drawing.Font)(resources.GetObject("m_clCancel.Font")));
			this.m_clCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_clCancel.Image")));
			this.m_clCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCancel.ImageAlign")));
			this.m_clCancel.ImageIndex = ((int)(resources.GetObject("m_clCancel.ImageIndex")));
			this.m_clCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clCancel.ImeMode")));
			this.m_clCancel.Location = ((System.Drawing.Point)(resources.GetObject("m_clCancel.Location")));
			this.m_clCancel.Name = "m_clCancel";
			this.m_clCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clCancel.RightToLeft")));
			this.m_clCancel.Size = ((System.Drawing.Size)(resources.GetObject("m_clCancel.Size")));
			this.m_clCancel.TabIndex = ((int)(resources.GetObject("m_clCancel.TabIndex")));
			this.m_clCancel.Text = resources.GetString("m_clCancel.Text");
			this.m_clCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCancel.TextAlign")));
			this.m_clCancel.Visible = ((bool)(resources.GetObject("m_clCancel.Visible")));
			this.m_clCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// m_clAdministratorHint
			// 
			this.m_clAdministratorHint.AccessibleDescription = resources.GetString("m_clAdministratorHint.AccessibleDescription");
			this.m_clAdministratorHint.AccessibleName = resources.GetString("m_clAdministratorHint.AccessibleName");
			this.m_clAdministratorHint.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clAdministratorHint.Anchor")));
			this.m_clAdministratorHint.AutoSize = ((bool)(resources.GetObject("m_clAdministratorHint.AutoSize")));
			this.m_clAdministratorHint.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clAdministratorHint.Dock")));
			this.m_clAdministratorHint.Enabled = ((bool)(resources.GetObject("m_clAdministratorHint.Enabled")));
			this.m_clAdministratorHint.Font = ((System.Drawing.Font)(resources.GetObject("m_clAdministratorHint.Font")));
			this.m_clAdministratorHint.Image = ((System.Drawing.Image)(resources.GetObject("m_clAdministratorHint.Image")));
			this.m_clAdministratorHint.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAdministratorHint.ImageAlign")));
			this.m_clAdministratorHint.ImageIndex = ((int)(resources.GetObject("m_clAdministratorHint.ImageIndex")));
			this.m_clAdministratorHint.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clAdministratorHint.ImeMode")));
			this.m_clAdministratorHint.Location = ((System.Drawing.Point)(resources.GetObject("m_clAdministratorHint.Location")));
			this.m_clAdministratorHint.Name = "m_clAdministratorHint";
			this.m_clAdministratorHint.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clAdministratorHint.RightToLeft")));
			this.m_clAdministratorHint.Size = ((System.Drawing.Size)(resources.GetObject("m_clAdministratorHint.Size")));
			this.m_clAdministratorHint.TabIndex = ((int)(resources.GetObject("m_clAdministratorHint.TabIndex")));
			this.m_clAdministratorHint.Text = resources.GetString("m_clAdministratorHint.Text");
			this.m_clAdministratorHint.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAdministratorHint.TextAlign")));
			this.m_clAdministratorHint.Visible = ((bool)(resources.GetObject("m_clAdministratorHint.Visible")));
			// 
			// label2
			// 
			this.label2.AccessibleDescription = resources.GetString("label2.AccessibleDescription");
			this.label2.AccessibleName = resources.GetString("label2.AccessibleName");
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label2.Anchor")));
			this.label2.AutoSize = ((bool)(resources.GetObject("label2.AutoSize")));
			this.label2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label2.Dock")));
			this.label2.Enabled = ((bool)(resources.GetObject("label2.Enabled")));
			this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
			this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
			this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.ImageAlign")));
			this.label2.ImageIndex = ((int)(resources.GetObject("label2.ImageIndex")));
			this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label2.ImeMode")));
			this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
			this.label2.Name = "label2";
			this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label2.RightToLeft")));
			this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
			this.label2.TabIndex = ((int)(resources.GetObject("label2.TabIndex")));
			this.label2.Text = resources.GetString("label2.Text");
			this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
			this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
			// 
			// PasswordProtectionMatrix
			// 
			this.AcceptButton = this.m_clOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_clCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_clAdministratorHint);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clOK);
			this.Controls.Add(this.m_clDataGrid);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "PasswordProtectionMatrix";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.m_clDataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Must run once the form has loaded; the DataTable property reads the grid's DataSource,
		/// so the table is bound before any column is added.
		/// </summary>
		private void Fill()
		{
			m_clDataTable = new System.Data.DataTable("");
			m_clDataGrid.DataSource = m_clDataTable;
			m_clDataTable.DefaultView.AllowDelete = false;
			m_clDataTable.DefaultView.AllowNew = false;

			string strColumnName = ResourceFactory.ResFactory.ResourceManager.GetString("Caption_ColumnName");
			System.Data.DataColumn clColumn = new System.Data.DataColumn(strColumnName);
			DataTable.Columns.Add(clColumn);

			try
			{
				// Administrator ... als erstes
				if (m_clDevice.Root.NonVisualFunctionsPage != null)
				{
					// First pass adds only users with ID 0, so the administrator column, when
					// present, becomes column 1 and the hint label gets the administrator's name.
					foreach (Element element in m_clDevice.Root.NonVisualFunctionsPage.Children)
					{
						if (element is User && ((User)element).UserID.ToUInt16() == 0)
						{
							string strUserName = Device.TextResourceManager.GetText(((User)element).Caption, 0);
							clColumn = new UserDataColumn(strUserName, ((User)element).UserID);
							try
							{
								DataTable.Columns.Add(clColumn);
							}
							catch(System.Data.DuplicateNameException) {}

							m_clAdministratorHint.Text = string.Format(m_clAdministratorHint.Text, strUserName);
						}
					}

					// andere Benutzer
					foreach (Element element in m_clDevice.Root.NonVisualFunctionsPage.Children)
					{
						// Column names are user display texts, so a second user with the same text
						// throws DuplicateNameException and gets no column.
						if (element is User && ((User)element).UserID.ToUInt16() != 0)
						{
							string strUserName = Device.TextResourceManager.GetText(((User)element).Caption, 0);
							clColumn = new UserDataColumn(strUserName, ((User)element).UserID);
							try
							{
								DataTable.Columns.Add(clColumn);
							}
							catch(System.Data.DuplicateNameException) {} // doppelte Benutzer werden nicht reingeschrieben
						}
					}
				}

				// Seiten...
				foreach (Element element in m_clDevice.Root.Children)
				{
					// Only these root page types become rows; nested navigation pages are added
					// recursively by AddRowForPage.
					if (element is FunctionPage || element is PredefinedFunctionPage || element is NavigationPage)
					{
						AddRowForPage((Page)element);
					}
				}

				// System...
				string[] astrSystemAreas = null;
				// With the all-in-one setting there is a single SystemAll row; otherwise there is
				// one row per area. Each name must match a resource key and the GeneralSettings
				// properties PasswordProtection<name> and PasswordUser<name>, or the reflection
				// lookup returns null.
				if (m_clDevice.Root.GeneralSettings.PasswordProtectionSystemAll)
				{
					astrSystemAreas = new string[] { "SystemAll" };
				}
				else
				{
					astrSystemAreas = new string[] { "SystemAll", "Commissioning", "Display", "Calibration", "Signalling", "TimeDate", "DataExchange", "ScriptFile", "EditBrowserLink" };
				}

				if(astrSystemAreas != null)
				{
					//Hilfe Ressourcen Bereich für Label
					string strSystemArea;
					//Hilfe Reference für Disable (true/false)
					System.Reflection.PropertyInfo clSystemAreaPropertyInfo;
					//Hilfe Reference Zugriffsberechtigte (UserRef)
					System.Reflection.PropertyInfo clSystemAreaUserPropertyInfo;

					foreach (string strCurrSystemArea in astrSystemAreas)
					{
						strSystemArea = ResourceFactory.ResFactory.ResourceManager.GetString("ElementGeneralSettings_PasswordProtection" + strCurrSystemArea);
						clSystemAreaPropertyInfo = typeof(GeneralSettings).GetProperty("PasswordProtection" + strCurrSystemArea);
						clSystemAreaUserPropertyInfo = typeof(GeneralSettings).GetProperty("PasswordUser" + strCurrSystemArea);

						System.Data.DataRow clSYSTEMRow = DataTable.NewRow();
						clSYSTEMRow[0] = strSystemArea;
						// A string entry marks this row as a system area for Save.
						m_aclPages.Add(strCurrSystemArea);
						for (int iColumnCounter = 1; iColumnCounter < DataTable.Columns.Count; iColumnCounter++)
						{
							bool bProtectSYSTEM =  (bool)clSystemAreaPropertyInfo.GetValue(m_clDevice.Root.GeneralSettings, null);
							if (bProtectSYSTEM)
							{
								UserRef clUSERRef = (UserRef)clSystemAreaUserPropertyInfo.GetValue(m_clDevice.Root.GeneralSettings, null);
								UserRef clCOLUMNRef = ((UserDataColumn)DataTable.Columns[iColumnCounter]).UserRef;
								// In a protected area the administrator column is always true, and
								// so is the column of the stored user. For example, if user 3 is
								// stored, the administrator and user 3 cells are true and all
								// others false.
								clSYSTEMRow[iColumnCounter] = ((clCOLUMNRef.ToUInt16() == 0) || clUSERRef == clCOLUMNRef); // einer darf immer etwas ;-)
							}
							else
							{
								clSYSTEMRow[iColumnCounter] = false;
							}
						}
						DataTable.Rows.Add(clSYSTEMRow);
					}
				}
			}
			catch(System.Data.DuplicateNameException) {} // doppelte Benutzer werden nicht reingeschrieben

			// jetzt noch für jede Spalte die Breite festlegen und die Breite des Textes (plus ein wenig Spielraum) als maximale Breite für die erste Spalte nehmen

			// 1. berechne Breiten
			// 1.1 erstes Objekt
			int iLabelWidth = 0;
			// 1.2 Benutzer
			int iUserWidth = 0;

			// Measures the row labels and the user captions in the grid font to size the columns.
			using(System.Drawing.Graphics clGraphics = System.Drawing.Graphics.FromHwnd(m_clDataGrid.Handle))
			{
				foreach (System.Data.DataRow clRow in DataTable.Rows)
				{
					string strLabel = clRow[0].ToString();
					int iLength = (int)clGraphics.MeasureString(strLabel, m_clDataGrid.Font).Width;
					if (iLength > iLabelWidth)
					{
						iLabelWidth = iLength;
					}
				}

				foreach (System.Data.DataColumn clDataColumn in DataTable.Columns)
				{
					if (clDataColumn is UserDataColumn)
					{
						string strUser = ((UserDataColumn)clDataColumn).Caption;
						int iLength = (int)clGraphics.MeasureString(strUser, m_clDataGrid.Font).Width;
						if (iLength > iUserWidth)
						{
							iUserWidth = iLength;
						}
					}
				}
			}


			// 2. Breiten setzen
			if (m_clDataGrid.TableStyles.Count > 0)
			{
				m_clDataGrid.TableStyles.RemoveAt(0);
			}
			System.Windows.Forms.DataGridTableStyle style = new System.Windows.Forms.DataGridTableStyle();
			style.RowHeadersVisible = false;
			// Each width is the text width plus 16, and at least 50. A 120-pixel label gives 136;
			// a 30-pixel user name gives 50.
			int width       = System.Math.Max(iLabelWidth + 16, 50);
			int boolcellwidth = System.Math.Max(iUserWidth + 16, 50);
			// An empty mapping name matches the table name "" given above, so the style binds to
			// this table.
			style.MappingName = ""; // kein Mapping für eine Endlostabelle
			style.PreferredColumnWidth = boolcellwidth; 
			m_clDataGrid.TableStyles.Add(style);

			// TableStyle muss hinzugefügt werden, sonst funktioniert die Breite des ersten Objekts nicht!
			style.GridColumnStyles[0].Width = width;

			// Spalte 1 darf nicht bearbeitet werden
			style.GridColumnStyles[0].ReadOnly = true;

			// Null als Wert erstmal nicht erlauben
			for (int iColCounter = 1; iColCounter < style.GridColumnStyles.Count; iColCounter++)
			{
				// User columns are boolean, so the grid creates checkbox columns here; disallowing
				// null limits each box to checked or unchecked.
				System.Windows.Forms.DataGridBoolColumn u = (System.Windows.Forms.DataGridBoolColumn)style.GridColumnStyles[iColCounter];
				u.AllowNull = false;
			}

			// The handler is attached only after filling, so the initial values do not trigger the
			// row rules.
			m_clDataTable.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.DataTableColumnChanged);
		}

		/// <summary>
		/// Appends the page's row and its m_aclPages entry together, then recurses into child
		/// navigation pages, so each child row follows its parent depth-first.
		/// </summary>
		private void AddRowForPage(Page clPage)
		{
			string strTitle = this.Device.TextResourceManager.GetText(clPage.Caption, 0);
			System.Data.DataRow clDataRow = DataTable.NewRow();
			clDataRow[0] = strTitle;
			m_aclPages.Add(clPage);
			for (int iColumnCounter = 1; iColumnCounter < DataTable.Columns.Count; iColumnCounter++)
			{
				if (clPage.PasswordProtection)
				{
					UserRef clUserRef = ((UserDataColumn)DataTable.Columns[iColumnCounter]).UserRef;
					clDataRow[iColumnCounter] = (clUserRef.ToUInt16() == 0 || clPage.PasswordUser == clUserRef); // einer darf immer etwas ;-)
				}
				else
				{
					clDataRow[iColumnCounter] = false;
				}
			}
			DataTable.Rows.Add(clDataRow);
			if (clPage is NavigationPage)
			{
				foreach (object o in clPage.Children)
				{
					if (o is NavigationPage)
					{
						AddRowForPage((Page)o);
					}
				}
			}
		}

		/// <summary>
		/// For each row it takes the first checked column whose user is not the administrator. If
		/// only the administrator is checked, it keeps the administrator's ref; with nothing
		/// checked, it keeps a new UserRef. Protection is set from whether that ref IsEmpty. For
		/// example, with the administrator and user 3 checked, the loop passes the administrator
		/// and stops at user 3.
		/// </summary>
		private void Save()
		{
			for (int iRowCounter = 0; iRowCounter < DataTable.Rows.Count; iRowCounter++)
			{
				System.Data.DataRow clDataRow = DataTable.Rows[iRowCounter];
				if (m_aclPages[iRowCounter] is Page)
				{
					Page clPage = (Page)m_aclPages[iRowCounter];
					UserRef clUserRef = new UserRef();
					for (int iColumnCounter = 1; iColumnCounter < DataTable.Columns.Count; iColumnCounter++)
					{
						if ((bool)clDataRow[iColumnCounter])
						{
							clUserRef = ((UserDataColumn)DataTable.Columns[iColumnCounter]).UserRef;
							if (clUserRef.ToUInt16() != 0)
							{
								break;
							}
						}
					}
					clPage.PasswordUser = clUserRef;
					clPage.PasswordProtection = !clUserRef.IsEmpty;
				}
				else
				{
					// A non-Page entry is the area name added by Fill, which selects the matching
					// GeneralSettings properties by reflection.
					string strSystemArea = (string)m_aclPages[iRowCounter];
					System.Reflection.PropertyInfo clSystemAreaPropertyInfo = typeof(GeneralSettings).GetProperty("PasswordProtection" + strSystemArea);
					System.Reflection.PropertyInfo clSystemAreaUserPropertyInfo = typeof(GeneralSettings).GetProperty("PasswordUser" + strSystemArea);
					UserRef clUserRef = new UserRef();
					for (int iColumnCounter = 1; iColumnCounter < DataTable.Columns.Count; iColumnCounter++)
					{
						if ((bool)clDataRow[iColumnCounter])
						{
							clUserRef = ((UserDataColumn)DataTable.Columns[iColumnCounter]).UserRef;
							if (clUserRef.ToUInt16() != 0)
							{
								break;
							}
						}
					}
					clSystemAreaUserPropertyInfo.SetValue(m_clDevice.Root.GeneralSettings, clUserRef, null);
					clSystemAreaPropertyInfo.SetValue(m_clDevice.Root.GeneralSettings, !clUserRef.IsEmpty, null);

				}
			}
		}

		private Device Device
		{
			get 
			{
				return m_clDevice;
			}
		}

		/// <summary>
		/// Reads the table back from the grid binding, so it is null until Fill has set DataSource.
		/// </summary>
		private System.Data.DataTable DataTable 
		{
			get 
			{
				return (System.Data.DataTable)m_clDataGrid.DataSource;
			}
		}

		/// <summary>
		/// Keeps the row rules on every cell change. Unchecking the administrator clears the whole
		/// row. Checking another user checks the administrator and clears every other user. The
		/// writes below raise this event again, but those nested writes change nothing further.
		/// </summary>
		private void DataTableColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			if (e.Column is UserDataColumn)
			{
				if (((UserDataColumn)e.Column).UserRef.ToUInt16() == 0)
				{
					// Administrator wird entfernt, alle anderen löschen
					if ((bool)e.ProposedValue == false)
					{
						// alles auf false setzen
						for (int iColumnCounter = 1; iColumnCounter < e.Row.ItemArray.Length;iColumnCounter++)
						{
							if (DataTable.Columns[iColumnCounter] != e.Column)
							{
								e.Row[iColumnCounter] = false;
							}
						}
					}
				}
				else
				{
					// Anderer Nutzer wird gesetzt, alle anderen löschen, außer Administrator auf true setzen
					if ((bool)e.ProposedValue == true)
					{
						// alles auf false setzen
						for (int iColumnCounter = 1; iColumnCounter < e.Row.ItemArray.Length;iColumnCounter++)
						{
							if (DataTable.Columns[iColumnCounter] != e.Column)
							{
								if (((UserDataColumn)DataTable.Columns[iColumnCounter]).UserRef.ToUInt16() == 0)
								{
									e.Row[iColumnCounter] = true;
								}
								else
								{
									e.Row[iColumnCounter] = false;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A click on a checked user cell clears it. A click on an unchecked cell writes true only
		/// to that column and false to all others, one column at a time from column 1. Each write
		/// goes through DataTableColumnChanged, so clicking user 3 ends with the administrator and
		/// user 3 checked.
		/// </summary>
		private void DataGridMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Windows.Forms.DataGrid.HitTestInfo hti = m_clDataGrid.HitTest(e.X, e.Y);
			if(hti.Type == System.Windows.Forms.DataGrid.HitTestType.Cell)
			{
				// Column 0 holds the row label, so only user columns react.
				if (hti.Column > 0) // dann benutzer, da col[0] Label ist
				{
					// Line holen, Spalten, die nicht hti.Column sind auf false setzen
					System.Data.DataRow clRow = DataTable.Rows[hti.Row];
					if ((bool)clRow[hti.Column])
					{
						clRow[hti.Column] = false;
					}
					else
					{
						for (int i = 1; i < clRow.ItemArray.Length; i++)
						{
							clRow[i] = (i == hti.Column);
						}
					}
				}// hti.Column > 0
			}
		}

		/// <summary>
		/// Opens the undo unit only when an undo manager exists and is enabled; OK and Cancel close
		/// it only if it was opened.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			Fill();
			if (m_clDevice.UndoManager != null && m_clDevice.UndoManager.Enabled)
			{
				m_clParentUndoUnit = new ParentUndoUnit(true);
				m_clDevice.UndoManager.Open(m_clParentUndoUnit);
			}
		}

		/// <summary>
		/// Saves the window position on every close, whether by OK or Cancel.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{			
			m_clPersistAppearance.SavePosition(this);
			base.OnClosing (e);
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			// Save runs while the undo unit is still open, so the changes are recorded in it
			// before it is committed.
			Save();
			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}
			Close();
		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				// Closing with false drops the unit instead of committing it.
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, false);
				m_clParentUndoUnit = null;
			}
			Close();
		}

		/// <summary>
		/// A non-null boolean column that carries the user it stands for. Its name is the user's
		/// display text, so two users with equal text cannot both be columns.
		/// </summary>
		private class UserDataColumn : System.Data.DataColumn
		{
			private UserRef m_clUserRef;

			public UserDataColumn(string strColumnName, UserRef clUserRef) : base(strColumnName)
			{
				m_clUserRef = clUserRef; 
				DataType = typeof(System.Boolean);
				AllowDBNull = false;
			}

			public UserRef UserRef 
			{
				get 
				{
					return m_clUserRef;
				}
			}
		}
	}
}
