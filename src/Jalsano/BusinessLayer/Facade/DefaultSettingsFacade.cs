using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class DefaultSettingsFacade
    {
        /// <summary>
        /// The default settings, or null when none are made.
        /// </summary>
        public DefaultSettings GetDefaultSettings()
        {
            List<DefaultSettings> settings = DataAccess.Map<DefaultSettings>(DataAccess.Query("SELECT DefaultPan, EnableReference, Pan FROM default_settings LIMIT 1"));
            return settings.Count == 0 ? null : settings[0];
        }
    }
}
