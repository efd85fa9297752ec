namespace Jalsano.Framework.Utils
{
    /// <summary>
    /// The salutation of a deductee's name.
    /// </summary>
    public enum Salutation
    {
        [HumanReadable("Mr.")]
        Mr = 1,
        [HumanReadable("Mrs.")]
        Mrs = 2,
        [HumanReadable("Ms.")]
        Ms = 3,
        [HumanReadable("M/s.")]
        Messrs = 4,
        [HumanReadable("Dr.")]
        Dr = 5
    }
}
