namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// What an audit trail row records.
    /// </summary>
    public enum AuditType
    {
        Create = 1,
        Modify = 2,
        Delete = 3
    }
}
