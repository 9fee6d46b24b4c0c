namespace Galdevia.VALTETIA.CrmIntegration.Types
{
    /// <summary>
    /// The CRM adapters a CrmIntegrationConfigItem can name; stored by name.
    /// </summary>
    public enum CrmAdapterType
    {
        Dynamics4_0,
        Sfdc,
        CUSTOMTYPE
    }
}
