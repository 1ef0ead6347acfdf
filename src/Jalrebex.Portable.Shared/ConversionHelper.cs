/*
 * Holds the imperial ratios for miles, chains and yards.
 */
namespace Jalrebex.Portable.Shared
{
    internal static class ConversionHelper
    {
        internal const int ChainsToMile = 80;
        internal const int YardsToChain = 22;
        /// <summary>
        /// 80 × 22 gives 1760 yards per mile.
        /// </summary>
        internal const int YardsToMile = ChainsToMile * YardsToChain;
    }
}
