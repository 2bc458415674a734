/*
 * Holds a bundle's name and the URL it is downloaded from.
 */
namespace AssetBundleBuilder
{
    public class AssetBundleInfo
    {
        public string Name;
        public string URL;
    }
}
