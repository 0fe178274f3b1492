using System;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// The startup config in use; setting it raises startupConfigChanged.
    /// </summary>
    public class StartupConfigModel : IModel
    {
        public event Action startupConfigChanged;

        private StartupConfig usingStartupConfig;

        /// <summary>
        /// The OTA mzassets.json address of the newest asset version.
        /// </summary>
        public string AssetUrl;

        public StartupConfig UsingStartupConfig
        {
            get { return usingStartupConfig; }
            set
            {
                usingStartupConfig = value;
                if (startupConfigChanged != null)
                {
                    startupConfigChanged();
                }
            }
        }
    }
}
