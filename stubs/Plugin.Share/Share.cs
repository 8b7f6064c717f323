// Stand-in for the Plugin.Share package (not served here): sharing prints the message to
// standard output ("SHARE: ...") instead of opening the phone's share sheet.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static bool IsSupported { get; set; } = true;
        public static IShare Current { get; } = new ConsoleShare();

        class ConsoleShare : IShare
        {
            public Task<bool> Share(ShareMessage m)
            {
                if (m == null) throw new ArgumentNullException(nameof(m));
                Console.WriteLine($"SHARE: {m.Title} | {m.Text} | {m.Url}");
                return Task.FromResult(true);
            }
        }
    }
}
