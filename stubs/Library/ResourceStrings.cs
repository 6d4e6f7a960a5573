// Stand-in for the product's hidden strings: the real table is not part of this module. It decodes
// nothing and hands the key back as text.
internal static class ResourceStrings
{
    internal static string bw(int key)
    {
        return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
