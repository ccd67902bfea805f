using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace WELVILIA.Helper
{
    /// <summary>
    /// The embedded images, icon and string table, and the wizard's buttons.
    /// </summary>
    internal sealed class Resource
    {
        private static ResourceManager strings = new ResourceManager("WELVILIA.Resources.Strings", typeof(Resource).Assembly);

        private Resource()
        {
        }

        /// <summary>
        /// The embedded resource whose name ends in "." + name, or null when there is none.
        /// </summary>
        public static Stream GetManifestResourceStream(Assembly assembly, string name)
        {
            foreach (string resourcename in assembly.GetManifestResourceNames())
            {
                if (resourcename.EndsWith("." + name))
                    return assembly.GetManifestResourceStream(resourcename);
            }
            return null;
        }

        public static Image GetImage(string name)
        {
            // The stream stays open, as an image read from a stream needs it for its lifetime.
            return Image.FromStream(GetManifestResourceStream(typeof(Resource).Assembly, name));
        }

        /// <summary>
        /// A 75 x 23 button captioned with its name, as PageContainer lays them out.
        /// </summary>
        public static Button GetButton(string name)
        {
            Button button = new Button();
            button.Text = name;
            button.Size = new Size(75, 23);
            return button;
        }

        public static string GetString(string id)
        {
            return strings.GetString(id);
        }
    }
}
