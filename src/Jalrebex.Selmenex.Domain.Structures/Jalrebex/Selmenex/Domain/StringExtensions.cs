namespace Jalrebex.Selmenex.Domain
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns defaultValue when the text is not a whole number.
        /// </summary>
        public static int ToInt(this string s, int defaultValue = 0)
        {
            return int.TryParse(s, out var value) ? value : defaultValue;
        }
    }
}
