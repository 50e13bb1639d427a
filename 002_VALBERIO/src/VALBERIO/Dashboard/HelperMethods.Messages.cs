namespace VALBERIO.Dashboard
{
    public static partial class HelperMethods
    {
        // The messages of IsLegalString: PANEL names the entry, the formats take it as {0} (and {1}).
        internal const string PANEL = "Entry";
        internal const string VALUE_MUST_BE_NUMERIC = ": the {0} takes digits only.";
        internal const string VALUE_MUST_BE_FLOAT = ": the {0} takes a number (digits and '.') only.";
        internal const string VALUE_MUST_BE_LETTERS = ": the {0} takes letters only.";
        internal const string VALUE_ALPHA_NUMERIC = ": the {0} takes letters and digits only; other characters are refused in this {1}.";
    }
}
