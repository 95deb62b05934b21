using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;

namespace CraftNative.Mac.Services
{
    // The guidance is the quick start guide on the server's web site, opened in the user's browser.
    public class GuidanceDialogService : IGuidanceDialogService
    {
        public void ShowWindow()
        {
            CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpURL(HelpURLType.QUICK_START_GUIDE));
        }
    }
}
