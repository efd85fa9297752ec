namespace Jalsano.WebLicense
{
    /// <summary>
    /// Feature licences assigned to a user (UserRoles.Features, by name).
    /// </summary>
    public enum Feature
    {
        ITDRequest,
        BulkDeduction
    }
}
