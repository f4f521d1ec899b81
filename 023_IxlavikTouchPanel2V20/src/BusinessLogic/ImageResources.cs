/*
 * Two image resource managers that differ from their shared base only in the fixed settings they
 * report: the reference type of their entries, a pixel size, and JPEG as both file extension and
 * image format. Page images are 765 by 350 and slideshow images are 800 by 480. Neither manager
 * loads any standard resources.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /***********************************************************************/
    /// <summary>
    /// Seitenbild in der restlichen Zone
    /// </summary>
    [Serializable]
    public class PageImgResourceManager : ImageResourceManager
    {
        public PageImgResourceManager(Device clDevice) : base(clDevice)
        {
        }

        /// <summary>
        /// Serialization constructor that hands the stored state to the base, since this class adds
        /// no fields of its own.
        /// </summary>
        protected PageImgResourceManager(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
        {
        }


        /// <summary>
        /// Reference type for the entries of this manager; the slideshow manager uses
        /// SlideshowImgRef instead.
        /// </summary>
        protected override Type TypeResourceRef => typeof(PageImgRef);

        public override Size Size => new Size(765, 350);

        public override string FileExtension => "jpg";

        public override ImageFormat ImageFormat => ImageFormat.Jpeg;

        public override void LoadStandardResources()
        {
            // No standard resources
        }
    }

    /***********************************************************************/
    [Serializable]
    public class SlideshowImgResourceManager: ImageResourceManager
    {
        public SlideshowImgResourceManager(Device clDevice) : base(clDevice)
        {
        }

        protected SlideshowImgResourceManager(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
        {
        }


        protected override Type TypeResourceRef => typeof(SlideshowImgRef);

        public override Size Size => new Size(800, 480);

        public override string FileExtension => "jpg";

        public override ImageFormat ImageFormat => ImageFormat.Jpeg;

        public override void LoadStandardResources()
        {
            // No standard resources
        }
    }


}
