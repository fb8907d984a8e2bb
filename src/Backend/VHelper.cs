namespace BelviTor.Backend
{
    /// <summary>
    /// Small checks for the registration view's key entry.
    /// </summary>
    public class VHelper
    {
        /// <summary>
        /// True when every character is an ASCII digit 0-9; an empty string is true, so an empty
        /// key field shows no warning.
        /// </summary>
        internal static bool IsDigit(string Value)
        {
            foreach (char c in Value)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }
    }
}
