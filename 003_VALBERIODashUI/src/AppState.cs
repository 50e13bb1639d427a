/*
 * Three application states stored as bytes and numbered 1 to 3, so the default value 0 matches
 * none of them.
 */
namespace VALBERIO.DashUI
{
    public enum AppState : byte
    {
        Edit = 1,
        View = 2,
        Standard = 3
    }
}
