/*
 * Product codes, where NetNet.ToString() gives the text matched against menu Product attributes.
 */
namespace FT
{
    public static class Constants
    {
        public enum Product
        {
            NetNet
        }
    }
}
