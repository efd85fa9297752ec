namespace Jalsano.Framework.Utils
{
    /// <summary>
    /// The status of a deductee in the bank's records.
    /// </summary>
    public enum DeducteeStatus
    {
        UndefinedStatus = 0,
        [HumanReadable("Individual")]
        Individual = 1,
        [HumanReadable("Hindu Undivided Family")]
        HUF = 2,
        [HumanReadable("Co-Operative Society")]
        CoOperativeSociety = 3,
        [HumanReadable("Firm")]
        Firm = 4,
        [HumanReadable("Company")]
        Company = 5,
        [HumanReadable("Trust")]
        Trust = 6
    }
}
