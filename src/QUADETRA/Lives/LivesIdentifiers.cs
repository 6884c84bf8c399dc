namespace QUADETRA.Lives
{
    /// <summary>
    /// Names of the lives managers; each must match a managerIdentifier in LivesSettings.
    /// </summary>
    public enum LivesIdentifiers
    {
        Main
    }
}
