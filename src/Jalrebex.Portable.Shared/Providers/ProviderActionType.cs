/*
 * Names the two provider operations, load and save, that IDataProvider.OnAction reports.
 */
#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Providers
{
    public enum ProviderActionType
    {
        Load,
        Save
    }
}
