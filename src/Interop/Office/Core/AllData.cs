namespace Interop.Office.Core
{
    internal static class AllData
    {
        /// <summary>
        /// The program's own folder.
        /// </summary>
        internal static string StartUpPath
        {
            get { return System.Windows.Forms.Application.StartupPath; }
        }
    }
}
