/*
 * Gives typed access to the assembly's embedded images through one ResourceManager created on
 * first use.
 */
using System.Drawing;
using System.Resources;

namespace MyLibrary.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("MyLibrary.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// GetObject gives null for an unknown name, so this yields null rather than throwing.
        /// </summary>
        internal static Bitmap Update => (Bitmap)ResourceManager.GetObject("Update");
    }
}
