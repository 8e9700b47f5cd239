/*
 * Creates a ResourceManager for the embedded resources named zenviBex.Properties.Resources on
 * first access to ResourceManager, then returns that same instance on every later lookup.
 */
namespace zenviBex.Properties
{
    /// <summary>
    /// The program's resources (Properties/Resources.resx), looked up by name.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("zenviBex.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
