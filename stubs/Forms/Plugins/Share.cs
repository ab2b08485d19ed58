// Stands in for Plugin.Share: the share sheet is not shown, what would be shared is printed by the host ("share: ...").
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new PrintShare();
    }

    class PrintShare : IShare
    {
        public Task<bool> Share(ShareMessage message)
        {
            Forms.Host.Outbox.Write($"share: title=\"{message.Title}\" text=\"{message.Text}\" url={message.Url}");
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
