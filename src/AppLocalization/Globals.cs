using System.Resources;

namespace AppLocalization
{
    /// <summary>
    /// The texts of the wizard pages, by key, from Globals.resx.
    /// </summary>
    public static class Globals
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("PostInstall.AppLocalization.Globals", typeof(Globals).Assembly);

        public static string GetString(string key)
        {
            return resourceManager.GetString(key);
        }
    }
}
