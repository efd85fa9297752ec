namespace Jalsano.Framework
{
    /// <summary>
    /// The TDS return a tax section belongs to: Form 26 (residents), Form 27 (non-residents).
    /// </summary>
    public enum FormType
    {
        Form26 = 26,
        Form27 = 27
    }
}
