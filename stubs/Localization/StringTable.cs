// Stand-in for the program's hidden string table, which is not part of this source. It decodes
// nothing: each call returns the number it was given, as text.
namespace Localization
{
    internal static class StringTable
    {
        internal static string eh1msj65w(int id)
        {
            return id.ToString();
        }
    }
}
