namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A state or union territory of India.
    /// </summary>
    public class State
    {
        public int StateID { get; set; }

        public string StateName { get; set; }
    }
}
