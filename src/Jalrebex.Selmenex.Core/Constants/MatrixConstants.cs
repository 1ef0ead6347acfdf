using System;

namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// The dust-assessment matrix: one status image per assessment status id.
    /// </summary>
    public static class MatrixConstants
    {
        public static Uri GetImage(int statusId)
        {
            return new Uri($"matrix_status_{statusId}.png", UriKind.Relative);
        }
    }
}
