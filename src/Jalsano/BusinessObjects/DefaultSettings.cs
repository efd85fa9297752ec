namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Settings of the installation: the default PAN choice, whether reference numbers are used, and the bank's own PAN.
    /// </summary>
    public class DefaultSettings
    {
        public string DefaultPan { get; set; }

        public bool EnableReference { get; set; }

        public string Pan { get; set; }
    }
}
