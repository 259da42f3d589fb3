// The studio assembly carries the version this class reports; project files and programs are stamped with it.
[assembly: System.Reflection.AssemblyVersion("5.1.11.29581")]

internal static class AssemblyVersion
{
    public static System.Version Version { get { return new System.Version("5.1.11.29581"); } }

    public static int Minor { get { return 1; } }

    public static int Major { get { return 5; } }

    public static int Build { get { return 11; } }

    /// <summary>
    /// Revision differs from the fourth part of Version, which matches RevisionShifted instead;
    /// pick the one the consumer expects.
    /// </summary>
    public static int Revision { get { return 93581; } }

    public static int RevisionShifted { get { return 29581; } }

    public static string Copyright { get { return "Copyright © Contoso Ltd. 2009-2023"; } }

    public static System.DateTime CompilationDate { get { return new System.DateTime(2023, 4, 25); } }

    public static bool IsTrunk { get { return false; } }
}
