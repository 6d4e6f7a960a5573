using System.Reflection;

namespace Utility
{
    public static class AssemblyInfo
    {
        /// <summary>
        /// The version of the running application.
        /// </summary>
        public static SimpleVersion GetApplicationVersionSimple()
        {
            var version = Assembly.GetEntryAssembly().GetName().Version;
            return new SimpleVersion(version.Major, version.Minor, version.Build, version.Revision);
        }
    }
}
