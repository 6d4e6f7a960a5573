/*
 * An immutable four-part version; AssemblyInfo fills Micro from Build and Update from Revision.
 */
namespace Utility
{
    public class SimpleVersion
    {
        public SimpleVersion(int major, int minor, int micro, int update)
        {
            Major = major;
            Minor = minor;
            Micro = micro;
            Update = update;
        }

        public int Major { get; }
        public int Minor { get; }
        public int Micro { get; }
        public int Update { get; }
    }
}
