namespace VALBERIO.Common
{
    /// <summary>
    /// The busy and tap guard. Yes while an app is loading (Start..End) or while SuperYes is set. A
    /// button records its index in Btn when pressed; its release counts only if Btn still holds it.
    /// </summary>
    public static class Delay
    {
        private static volatile bool started;

        public static bool Yes
        {
            get { return started || SuperYes != 0; }
        }

        public static int SuperYes { get; set; }

        public static uint Btn { get; set; }

        public static void Start()
        {
            started = true;
        }

        public static void End()
        {
            started = false;
        }

        public static bool Invalid(uint index)
        {
            return Yes || Btn != index;
        }
    }
}
