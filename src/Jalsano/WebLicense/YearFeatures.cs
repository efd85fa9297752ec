using System;
using System.Collections.Generic;

namespace Jalsano.WebLicense
{
    /// <summary>
    /// The access controls of one financial year, all off until granted.
    /// </summary>
    public class YearFeatures
    {
        private readonly Dictionary<Access, bool> _accessControls = new Dictionary<Access, bool>();

        public YearFeatures()
        {
            foreach (Access access in Enum.GetValues(typeof(Access)))
            {
                _accessControls.Add(access, false);
            }
        }

        public Dictionary<Access, bool> AccessControls
        {
            get { return _accessControls; }
        }
    }
}
