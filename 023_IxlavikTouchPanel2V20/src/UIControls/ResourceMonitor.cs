/*
 * A small tool window lists ten device resources, each row showing a used/maximum figure and an
 * icon chosen by how full that resource is. Update feeds the ten MemoryUsage pairs into fixed row
 * indices through UpdateItem, which writes the second column and picks one of three icons. The
 * window's position is saved through a PersistAppearance instance under the key "ResMon". When the
 * user closes the window, the position is saved first, and then the close is cancelled so the form
 * is only hidden and can be shown again with its rows intact.
 */
namespace Ixlavik.TouchPanel2V20.UIControls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Ixlavik.TouchPanel2V20.BusinessLogic;

	public class ResourceMonitor : System.Windows.Forms.Form
	{
		#region Membervariables

		/// <summary>
		/// Reads and writes this window's stored position under the key "ResMon"; InitAppearance
		/// restores it and SaveAppearance and OnClosing store it.
		/// </summary>
		private PersistAppearance m_clPersistAppearance = new PersistAppearance("ResMon");
		private System.Windows.Forms.ColumnHeader m_clColumnName;
		private System.Windows.Forms.ColumnHeader m_clStatus;
		private System.Windows.Forms.ListView m_clResources;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_clImageList;

		#endregion Membervariables

		#region Methoden

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ResourceMonitor()
		{
			InitializeComponent();

			// make window invisible since w/o paramaters the image will move to top/left corner
			this.Visible = false;
		}

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ResourceMonitor));
			this.m_clResources = new System.Windows.Forms.ListView();
			this.m_clColumnName = new System.Windows.Forms.ColumnHeader();
			this.m_clStatus = new System.Windows.Forms.ColumnHeader();
			this.m_clImageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_clResources
			// 
			this.m_clResources.AccessibleDescription = resources.GetString("m_clResources.AccessibleDescription");
			this.m_clResources.AccessibleName = resources.GetString("m_clResources.AccessibleName");
			this.m_clResources.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("m_clResources.Alignment")));
			this.m_clResources.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clResources.Anchor")));
			this.m_clResources.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clResources.BackgroundImage")));
			this.m_clResources.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_clResources.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.m_clColumnName,
																							 this.m_clStatus});
			this.m_clResources.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clResources.Dock")));
			this.m_clResources.Enabled = ((bool)(resources.GetObject("m_clResources.Enabled")));
			this.m_clResources.Font = ((System.Drawing.Font)(resources.GetObject("m_clResources.Font")));
			this.m_clResources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_clResources.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clResources.ImeMode")));
			this.m_clResources.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items1"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items2"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items3"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items4"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items5"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items6"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items7"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items8"))),
																						  ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_clResources.Items9")))});
			this.m_clResources.LabelWrap = ((bool)(resources.GetObject("m_clResources.LabelWrap")));
			this.m_clResources.Location = ((System.Drawing.Point)(resources.GetObject("m_clResources.Location")));
			this.m_clResources.MultiSelect = false;
			this.m_clResources.Name = "m_clResources";
			this.m_clResources.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clResources.RightToLeft")));
			this.m_clResources.Size = ((System.Drawing.Size)(resources.GetObject("m_clResources.Size")));
			this.m_clResources.SmallImageList = this.m_clImageList;
			this.m_clResources.TabIndex = ((int)(resources.GetObject("m_clResources.TabIndex")));
			this.m_clResources.Text = resources.GetString("m_clResources.Text");
			this.m_clResources.View = System.Windows.Forms.View.Details;
			this.m_clResources.Visible = ((bool)(resources.GetObject("m_clResources.Visible")));
			// 
			// m_clColumnName
			// 
			this.m_clColumnName.Text = resources.GetString("m_clColumnName.Text");
			this.m_clColumnName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clColumnName.TextAlign")));
			this.m_clColumnName.Width = ((int)(resources.GetObject("m_clColumnName.Width")));
			// 
			// m_clStatus
			// 
			this.m_clStatus.Text = resources.GetString("m_clStatus.Text");
			this.m_clStatus.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clStatus.TextAlign")));
			this.m_clStatus.Width = ((int)(resources.GetObject("m_clStatus.Width")));
			// 
			// m_clImageList
			// 
			this.m_clImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_clImageList.ImageSize")));
			this.m_clImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_clImageList.ImageStream")));
			this.m_clImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ResourceMonitor
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_clResources);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ResourceMonitor";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Initialisiert die Anzeigeposition.
		/// </summary>
		public void InitAppearance()
		{
			m_clPersistAppearance.InitPosition(this);
		}

		/// <summary>
		/// Speichert die Anzeigeposition.
		/// </summary>
		public void SaveAppearance()
		{
			m_clPersistAppearance.SavePosition(this);
		}

		/// <summary>
		/// Aktualisiert die Anzeige.
		/// </summary>
		/// <param name="stMemoryUsage">Aktuelle Speichernutzung des Geräts</param>
		public void Update(MemoryUsage stMemoryUsage)
		{
			// The row indices must match the order of the ten items loaded from the form
			// resources; an index at or beyond Items.Count makes the ListView indexer throw.
			UpdateItem(0, stMemoryUsage.UsedExternalGroupAddresses, stMemoryUsage.MaxExternalGroupAddresses);
			UpdateItem(1, stMemoryUsage.UsedExternalAssociations, stMemoryUsage.MaxExternalAssociations);
			UpdateItem(2, stMemoryUsage.UsedExternalCommunicationObjects, stMemoryUsage.MaxExternalCommunicationObjects);
			UpdateItem(3, stMemoryUsage.UsedExternalCommunicationObjectMemory, stMemoryUsage.MaxExternalCommunicationObjectMemory);
			UpdateItem(4, stMemoryUsage.UsedInternalGroupAddresses, stMemoryUsage.MaxInternalGroupAddresses);
			UpdateItem(5, stMemoryUsage.UsedInternalAssociations, stMemoryUsage.MaxInternalAssociations);
			UpdateItem(6, stMemoryUsage.UsedInternalCommunicationObjects, stMemoryUsage.MaxInternalCommunicationObjects);
			UpdateItem(7, stMemoryUsage.UsedParameterSpace, stMemoryUsage.MaxParameterSpace);
			// Byte counts are shown in megabytes with one decimal, e.g. 3145728 bytes becomes 3.0.
			UpdateItem(8, stMemoryUsage.UsedDataSpace/(1024.0*1024.0), stMemoryUsage.MaxDataSpace/(1024.0*1024.0), 
				"{0:0.0}/{1:0.0} MB");
			UpdateItem(9, stMemoryUsage.UsedSlideshowSpace/(1024.0*1024.0), stMemoryUsage.MaxSlideshowSpace/(1024.0*1024.0), 
				"{0:0.0}/{1:0.0} MB");
		}
		private void UpdateItem(int sdwItem, uint dwUsed, uint dwMax)
		{
			UpdateItem(sdwItem, (double)dwUsed, (double)dwMax, "{0}/{1}");
		}
		private void UpdateItem(int sdwItem, double dblUsed, double dblMax, string strFormat)
		{
			ListViewItem clItem = m_clResources.Items[sdwItem];
			// update text
			string str = string.Format(strFormat, dblUsed, dblMax);
			// SubItems[0] is the item's own text, so the status column exists only after the first
			// update; the first call adds it and later calls overwrite it.
			if(2<=clItem.SubItems.Count)
			{
				clItem.SubItems[1].Text = str;
			}
			else
			{
				clItem.SubItems.Add(str);
			}
			// update bar
			uint dwUtilization;
			// A zero maximum avoids division by zero: nothing used counts as 0 percent, anything
			// used counts as full (100).
			if(0 == dblMax)
			{
				if(0 == dblUsed)
				{
					dwUtilization = 0;
				}
				else
				{
					dwUtilization = 100;
				}
			}
			else
			{
				// The cast truncates, e.g. 45 of 60 gives 75 and 59.9 gives 59; usage above the
				// maximum yields values over 100, which still fall into the top icon.
				dwUtilization = (uint)(100*dblUsed/dblMax);
			}
			// Icon 0 covers up to 60 percent, icon 1 up to 80 percent, icon 2 everything above, so
			// 75 selects icon 1.
			if(dwUtilization <= 60)
			{
				clItem.ImageIndex = 0;
			}
			else
			{
				if(dwUtilization <= 80)
				{
					clItem.ImageIndex = 1;
				}
				else
				{
					clItem.ImageIndex = 2;
				}
			}
		}
		/// <summary>
		/// Behandelt die Ereignisse beim Schließen des Fensters.
		/// </summary>
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;		// Schließen verhindern und nur verstecken
			
			Hide();
		}

		/// <summary>
		/// Behandelt die Ereignisse beim Anzeigen des Fensters.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// update captions now
			for(int i=0; i<m_clResources.Items.Count; i++)
			{
				// Captions are looked up per row as "ResourceMonitor_Item0" through
				// "ResourceMonitor_Item9" and replace the texts loaded from the form resources.
				string str = ResourceFactory.ResFactory.ResourceManager.GetString(string.Format("ResourceMonitor_Item{0}", i));
				this.m_clResources.Items[i].Text = str;
			}
		}

		/// <summary>
		/// Behandelt die Ereignisse beim Schließen des Fensters.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// save position
			m_clPersistAppearance.SavePosition(this);
			
			// The base call raises the Closing event, whose handler then cancels the close, so the
			// position is saved even though the window only hides.
			base.OnClosing(e);
		}
		#endregion Methoden

	}
}
