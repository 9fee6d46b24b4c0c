namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// How a marking colour is chosen: none, one of the basic colours, or custom red/green/blue.
    /// </summary>
    public enum PageStyleColor
    {
        None,
        Basic,
        Custom
    }
}
