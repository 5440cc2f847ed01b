/*
 * Holds a static folder prefix string for prefabs, ending in a slash.
 */
namespace FenroTor
{
    public class Paths
    {
        public static string prefabsFolder = "Prefabs/";
    }
}
