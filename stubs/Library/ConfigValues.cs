// Stand-in for the product's hidden constants: the real table is not part of this module. It
// decodes nothing and hands the key back.
internal static class ConfigValues
{
    internal static int ca(int key)
    {
        return key;
    }
}
