namespace Jalsano.WebLicense
{
    /// <summary>
    /// The licence of the installation, by financial year. No licence key is installed here, so every
    /// financial year refuses every access control.
    /// </summary>
    public class License
    {
        private readonly LicenseFeatures _features = new LicenseFeatures();

        public LicenseFeatures Features
        {
            get { return _features; }
        }
    }
}
