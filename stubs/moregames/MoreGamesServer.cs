// Stands in for the more-games server: serves this folder (moregames.xml and its thumbnails) on
// 127.0.0.1, where the thumbnails' addresses in the list point.
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace MoreGames
{
    public static class Server
    {
        public const string Address = "http://127.0.0.1:47615/";
        static HttpListener listener;

        /// <summary>Starts serving once per process; gives the list's address.</summary>
        public static string Start()
        {
            if (listener == null)
            {
                listener = new HttpListener();
                listener.Prefixes.Add(Address);
                listener.Start();
                Task.Run(Serve);
            }
            return Address + "moregames.xml";
        }

        static async Task Serve()
        {
            string folder = Path.Combine(System.AppContext.BaseDirectory, "moregames");
            while (true)
            {
                var context = await listener.GetContextAsync();
                string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
                if (File.Exists(file)) await context.Response.OutputStream.WriteAsync(File.ReadAllBytes(file));
                else context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }
    }
}
