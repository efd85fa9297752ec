using System.Collections.Generic;

namespace Jalsano.WebLicense
{
    /// <summary>
    /// The licensed features of each financial year; a year not licensed has every access control off.
    /// </summary>
    public class LicenseFeatures
    {
        private readonly Dictionary<string, YearFeatures> _years = new Dictionary<string, YearFeatures>();

        public YearFeatures this[string financialYear]
        {
            get
            {
                lock (_years)
                {
                    YearFeatures features;
                    if (!_years.TryGetValue(financialYear, out features))
                    {
                        features = new YearFeatures();
                        _years.Add(financialYear, features);
                    }
                    return features;
                }
            }
        }
    }
}
