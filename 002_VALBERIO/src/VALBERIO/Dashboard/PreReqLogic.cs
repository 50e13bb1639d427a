using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// The app of the pre-requisite driver: a capture app like AppLogic.
    /// </summary>
    public class PreReqLogic : AppLogic
    {
        public PreReqLogic(AppInfo info) : base(info) { }
    }
}
