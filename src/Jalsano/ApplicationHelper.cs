/*
 * Holds one shared instance, built when the class is first used, and returned by Current; its
 * License object is created with it and stays the same.
 */
using Jalsano.WebLicense;

namespace Jalsano
{
    /// <summary>
    /// State of the whole application: its licence.
    /// </summary>
    public class ApplicationHelper
    {
        private static readonly ApplicationHelper _current = new ApplicationHelper();
        private readonly License _license = new License();

        public static ApplicationHelper Current
        {
            get { return _current; }
        }

        public License License
        {
            get { return _license; }
        }
    }
}
