// Stand-in: the decoders of the program's hidden strings are not in the sources. Each one here
// decodes nothing: it returns the number it is given as text (invariant culture).
using System.Globalization;

internal static partial class StaticState
{
	internal static string bd(int id) { return id.ToString(CultureInfo.InvariantCulture); }
}

// The obfuscator's state flags read by StaticState's own constructor.
[System.Flags]
internal enum StateFlags { Initialized = 1 }

internal static class AMLD
{
	internal static string bd(int id) { return StaticState.bd(id); }
}

internal static class LocalizedText
{
	internal static string Get(int id) { return StaticState.bd(id); }
}

internal static class StringResources
{
	internal static string Decode(int id) { return StaticState.bd(id); }
}

internal static class StringTable
{
	internal static string LookupString(int id) { return StaticState.bd(id); }
}

internal static class ResourceText
{
	internal static string bx(int id) { return StaticState.bd(id); }
}
