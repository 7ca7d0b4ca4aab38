/*
 * Treats null, empty and whitespace-only strings as blank by trimming and checking for an empty
 * result.
 */
namespace Linq2Rest.Provider
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(string value)
        {
            if (value == null)
            {
                return true;
            }

            return string.IsNullOrEmpty(value.Trim());
        }
    }
}
