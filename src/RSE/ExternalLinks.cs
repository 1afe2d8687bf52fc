namespace RSE
{
    /// <summary>
    /// Link bases for [HelpURL]; the component's class name is appended.
    /// </summary>
    public static class ExternalLinks
    {
        public const string unityDocumentation = "https://docs.unity3d.com/";
    }
}
