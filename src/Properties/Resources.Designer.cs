using System.Drawing;
using System.Resources;

namespace MosaicGen.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("MosaicGen.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        // blank tile with all edges 0, used by Msquare.GetDefault
        internal static Bitmap defaultMsquare
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("defaultMsquare");
            }
        }
    }
}
