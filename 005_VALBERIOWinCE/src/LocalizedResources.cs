using System;

namespace VALBERIO.WinCE
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class LocalizedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal LocalizedResources() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager GetResourceManager() {
            // Created on the first call and reused afterwards.
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager(StringTable.LookupString (-217965429), typeof(LocalizedResources).Assembly);
            }
            return resourceMan;
        }
        
        /// <summary>
        ///   Returns the culture used for resource lookups by this class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo GetCulture() {
            return resourceCulture;
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static void SetCulture(global::System.Globalization.CultureInfo value) {
            resourceCulture = value;
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] GetResourceBytes() {
            // resourceCulture stays null until SetCulture is called. A null culture makes the
            // lookup use the current thread's CurrentUICulture.
            object obj = GetResourceManager().GetObject(StringTable.LookupString (-217965488), resourceCulture);
            // A missing resource name yields null. Any non-byte-array value makes the cast throw.
            return ((byte[])(obj));
        }
    }
}
