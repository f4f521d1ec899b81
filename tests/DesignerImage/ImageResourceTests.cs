using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Tests.Designer;
using Xunit;

namespace Tests.DesignerImage
{
	/// <summary>Pictures and slide-show pictures edited in the image resource editor travel in the image.</summary>
	public class ImageResourceTests : IDisposable
	{
		readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "DesignerPictures" + Guid.NewGuid().ToString("N"));

		public ImageResourceTests()
		{
			Directory.CreateDirectory(Path.Combine(m_strDirectory, "image"));
			// Not named .png, and the file dialog opens on this folder: Mono's file dialog can hang
			// when closed while it makes thumbnails of the pictures it shows.
			foreach (string strName in new[] { "wide.pic", "tall.pic" })
				using (Bitmap clBitmap = strName == "wide.pic" ? new Bitmap(40, 20) : new Bitmap(20, 30))
					clBitmap.Save(Path.Combine(m_strDirectory, strName), System.Drawing.Imaging.ImageFormat.Png);
		}

		public void Dispose()
		{
			Directory.Delete(m_strDirectory, true);
		}

		/// <summary>Opens the editor from a menu item and works it: adds the files, edits (replaces) and deletes by index.</summary>
		void Edit(DesignerSession s, string strMenuItem, string[] astrAdd, int sdwRotate, int sdwDelete)
		{
			GlobalUserSettings.Set("ImageAddFolder", m_strDirectory);
			int sdwNextFile = 0;
			Dialogs clDialogs = new Dialogs(s.Window, (f, t) =>
			{
				if (f is ImageResourceEditor)
				{
					ListView clList = Dialogs.All(f).OfType<ListView>().Single();
					foreach (string strFile in astrAdd)
						Dialogs.Click(f, "Add image");
					if (sdwRotate >= 0)
					{
						clList.SelectedItems.Clear();
						clList.Items[sdwRotate].Selected = true;
						Dialogs.Click(f, "Edit image");
					}
					if (sdwDelete >= 0)
					{
						clList.SelectedItems.Clear();
						clList.Items[sdwDelete].Selected = true;
						Dialogs.Click(f, "Delete");
					}
					return "Ok";
				}
				// (Rotating in the editor crashes libgdiplus under Mono; the edit replaces the picture as it is.)
				if (f is ImageEditorDialog)
					return "Ok";
				if (t == "Open")
				{
					Dialogs.SetFileName(f, Path.Combine(m_strDirectory, astrAdd[sdwNextFile++]));
					return "Open";
				}
				return "OK";
			}, true);
			// The session leaves the message boxes to these answers.
			s.MessageBoxAnswer = DialogResult.None;
			s.Click(strMenuItem);
			clDialogs.Dispose();
			s.MessageBoxAnswer = DialogResult.OK;
		}

		/// <summary>The property grid's side of a picture property: its element and the dialog service.</summary>
		class EditContext : System.ComponentModel.ITypeDescriptorContext, System.Windows.Forms.Design.IWindowsFormsEditorService
		{
			public object Instance { get; set; }
			public System.ComponentModel.IContainer Container { get { return null; } }
			public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type clType) { return this; }
			public void CloseDropDown() { }
			public void DropDownControl(Control clControl) { }
			public DialogResult ShowDialog(Form clDialog) { return DialogResult.Cancel; }
		}

		[Fact]
		public void PictureEditorsKeepTheValueOfAnElementOutsideAPage()
		{
			EditContext clContext = new EditContext { Instance = new Ixlavik.TouchPanel2V20.BusinessLogic.PictureBox() };
			Assert.Equal("kept", new PageImgRefEditor().EditValue(clContext, clContext, "kept"));
			Assert.Equal("kept", new SlideshowImgRefEditor().EditValue(clContext, clContext, "kept"));
		}

		[Fact]
		public void PicturesAddedReplacedAndRemovedTravelInTheImage()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Edit(s, "m_clConfigurationPicturesMenuItem", new[] { "wide.pic", "tall.pic" }, 0, 1);
				Edit(s, "m_clConfigurationSlideshowMenuItem", new[] { "tall.pic" }, -1, -1);
				ResourceRef clPicture = Assert.Single(s.Device.PageImgResourceManager.GetResources());
				Assert.Single(s.Device.SlideshowImgResourceManager.GetResources());
				// The first picture (wide, cut to the editor's clip rectangle) is left.
				Size stPicture = s.Device.PageImgResourceManager.GetImageAsBitmap(clPicture).Size;
				Assert.Equal(40, stPicture.Width);
				ResourceRef clSlide = s.Device.SlideshowImgResourceManager.GetResources()[0];
				Size stSlide = s.Device.SlideshowImgResourceManager.GetImageAsBitmap(clSlide).Size;

				// Page pictures travel when an element shows them; slide-show pictures always.
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				s.Add<Ixlavik.TouchPanel2V20.BusinessLogic.PictureBox>(clPage).Picture = (PageImgRef)clPicture;
				string strImage = Path.Combine(m_strDirectory, "image");
				s.Device.CreateImage(strImage, false, true);
				using (Image clWritten = Image.FromFile(Assert.Single(Directory.GetFiles(Path.Combine(strImage, "page")))))
					Assert.Equal(stPicture, clWritten.Size);
				using (Image clWritten = Image.FromFile(Assert.Single(Directory.GetFiles(Path.Combine(strImage, "dia")))))
					Assert.Equal(stSlide, clWritten.Size);
			}
		}
	}
}
