using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;

namespace CraftNative.Core.Models
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The server's news, fetched at start and shown once the main window is up.
    public class NewsDataManager
    {
        public class News
        {
            public string title { get; set; }

            public string body { get; set; }
        }

        static NewsDataManager instance;

        public static NewsDataManager Instance => instance ?? (instance = new NewsDataManager());

        List<News> news = new List<News>();

        // None when the server cannot be reached.
        public async Task UpdateNewsData()
        {
            var (_, list) = await Task.Run(() => CanvasAccessUtil.Send<List<News>>(HttpMethod.Get, "news"));
            news = list ?? new List<News>();
        }

        // Shows the news not shown yet, if any.
        public void TryShowNewsDialog()
        {
            if (news.Count == 0)
            {
                return;
            }
            var text = string.Join(Environment.NewLine + Environment.NewLine, news.Select(item => item.title + Environment.NewLine + item.body));
            news = new List<News>();
            CDI.Resolve<IMessageDialogService>().Show(new MessageData(MessageDialogType.Information, Resources.MESSAGE_TITLE_NEWS, text));
        }
    }
}
