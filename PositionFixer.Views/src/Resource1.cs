/*
 * Exposes three bitmaps from the assembly's Resource1 resources as static properties, all read
 * through one lazily created ResourceManager.
 */
namespace PositionFixer.Views
{
    /// <summary>
    /// The images of Resource1.resx.
    /// </summary>
    internal class Resource1
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and reused afterwards.
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("PositionFixer.Views.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap folder
        {
            // Each property looks up its image by name and casts it; a name with no resource gives
            // null.
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("folder"); }
        }

        internal static global::System.Drawing.Bitmap text
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("text"); }
        }

        internal static global::System.Drawing.Bitmap accept
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("accept"); }
        }
    }
}
