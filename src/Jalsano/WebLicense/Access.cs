namespace Jalsano.WebLicense
{
    /// <summary>
    /// Features and bank variants that a licence grants for one financial year.
    /// </summary>
    public enum Access
    {
        KB,
        AB,
        OBC,
        CB,
        UBI,
        JK,
        IB,
        DuplicatePAN,
        NB,
        UCO,
        TDS,
        LowerDeduction,
        TCS,
        MagentaControls,
        Reference,
        SB,
        ID
    }
}
