// Stand-in for the string-protection runtime that Database.cs calls
// (Protection.Runtime.Initialize, Protection.StringTable.Get). The real runtime is not available.
// The SQL text, database file name and connection string that Database.cs reads through it are
// hidden behind it, and the owner's rule forbids decoding them, putting plain text in their place
// or writing a working decoder. So Initialize does nothing and Get returns the empty string for
// every offset; Database.cs therefore gets no SQL, file name or connection string from here.
namespace Protection
{
    public static class Runtime
    {
        public static void Initialize()
        {
        }
    }

    public static class StringTable
    {
        public static string Get(int offset)
        {
            return "";
        }
    }
}
