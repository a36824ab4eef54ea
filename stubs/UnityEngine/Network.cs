// Stand-in for Unity's Ping and WWW (UnityEngine): a real ICMP echo and a real HTTP GET.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    // Sends one echo in the background; time is the round trip in whole milliseconds, -1 when unanswered.
    public sealed class Ping
    {
        const int TimeoutMs = 4000;

        readonly object gate = new object();
        bool done;
        int roundTrip = -1;

        public Ping(string address)
        {
            Task.Run(() => Send(address));
        }

        async Task Send(string address)
        {
            int result = -1;
            try
            {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    PingReply reply = await ping.SendPingAsync(address, TimeoutMs).ConfigureAwait(false);
                    watch.Stop();
                    if (reply.Status == IPStatus.Success)
                    {
                        result = Math.Max(1, (int)Math.Ceiling(watch.Elapsed.TotalMilliseconds));
                    }
                }
            }
            catch (Exception)
            {
                result = -1;
            }
            lock (gate)
            {
                roundTrip = result;
                done = true;
            }
        }

        public bool isDone
        {
            get { lock (gate) { return done; } }
        }

        public int time
        {
            get { lock (gate) { return done ? roundTrip : -1; } }
        }
    }

    // Fetches a URL in the background; error stays null until a failure is known.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();

        readonly object gate = new object();
        bool done;
        string errorText;
        byte[] data = new byte[0];
        Texture2D decoded;

        // Waits up to two seconds here, so that a quick answer or failure is known by the next frame.
        public WWW(string url)
        {
            // Unlike Unity's WWW, whose constructor returns at once, this blocks the caller for up
            // to two seconds.
            Task.Run(() => Fetch(url)).Wait(2000);
        }

        async Task Fetch(string address)
        {
            byte[] body = new byte[0];
            string failure = null;
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(new Uri(address)).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                failure = string.IsNullOrEmpty(inner.Message) ? e.GetType().Name : inner.Message;
            }
            lock (gate)
            {
                data = body ?? new byte[0];
                errorText = failure;
                done = true;
            }
        }

        public bool isDone
        {
            get { lock (gate) { return done; } }
        }

        public string error
        {
            get { lock (gate) { return errorText; } }
        }

        // Decoded once the download is done; an 8x8 placeholder when the bytes are no image.
        public Texture2D texture
        {
            get
            {
                lock (gate)
                {
                    if (decoded != null)
                    {
                        return decoded;
                    }
                    if (!done)
                    {
                        return new Texture2D(8, 8);
                    }
                    try
                    {
                        ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                        decoded = new Texture2D(image.Width, image.Height);
                    }
                    catch (Exception)
                    {
                        decoded = new Texture2D(8, 8);
                    }
                    return decoded;
                }
            }
        }
    }
}
