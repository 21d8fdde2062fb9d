namespace LanveNix
{
    /// <summary>
    /// Marks the assembly that holds the plain resource set LanveNix.Resources; the main form
    /// locates that assembly through typeof(ResourceStrings).
    /// </summary>
    internal static class ResourceStrings
    {
    }
}
