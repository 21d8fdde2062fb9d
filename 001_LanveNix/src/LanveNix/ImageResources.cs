using System.Drawing;

namespace LanveNix
{
    /// <summary>
    /// Images the dialogs show. The art is not part of the sources, so each image is absent
    /// (null), which PictureBox accepts.
    /// </summary>
    internal static class ImageResources
    {
        public static Image Logo_AY
        {
            get { return null; }
        }
    }
}
