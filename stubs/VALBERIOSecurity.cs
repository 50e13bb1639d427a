// Stand-in for the device's user security: whether the current user is an administrator comes
// from the setting VALBERIO_ADMIN (environment variable): "1" or "true" is an administrator.
using System;

namespace VALBERIO.Dashboard
{
    public static class VALBERIOSecurity
    {
        public static bool CheckIfCurrentUserInAdmin()
        {
            string admin = Environment.GetEnvironmentVariable("VALBERIO_ADMIN");
            return admin == "1" || string.Equals(admin, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
