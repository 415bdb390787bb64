using System.Resources;

namespace UI.Properties
{
    /// <summary>
    /// The program's shared images: the navigation keys, named "KEY_Text".
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("UI.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }
    }
}
