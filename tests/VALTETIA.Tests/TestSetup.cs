using Microsoft.Win32;
using Xunit;

// Tests share static configuration and the registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestRegistry
{
    /// <summary>The outermost key of path that does not exist yet: deleting it removes what the test creates.</summary>
    internal static string Missing(RegistryKey root, string path)
    {
        string[] parts = path.Split('\\');
        for (int i = 1; i <= parts.Length; i++)
            // Not closed: under Mono a key's handle is shared with the code under test.
            if (root.OpenSubKey(string.Join("\\", parts, 0, i)) == null)
                return string.Join("\\", parts, 0, i);
        return null;
    }
}
