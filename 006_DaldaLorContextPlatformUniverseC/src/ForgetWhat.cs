namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// What a forget request is about.
    /// </summary>
    public enum ForgetWhat
    {
        Entity
    }
}
