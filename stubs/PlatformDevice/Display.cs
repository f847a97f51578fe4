// Stand-in of a pickup display (device): serves the plug-in's HTTP client on one loopback address, port 80.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PlatformDevice
{
    public enum DisplayState
    {
        NotSet,
        OrderShown
    }

    /// <summary>
    /// GET /platform answers what the display shows; POST /platform sets the order number and text, a blank order
    /// number frees it. Only a customer taking the order changes the last activation.
    /// </summary>
    public sealed class Display : IDisposable
    {
        private readonly HttpListener _listener = new();

        public Display(IPAddress address)
        {
            if (!IPAddress.IsLoopback(address)) throw new ArgumentException($"{address} is not a loopback address");

            Address = address;
            _listener.Prefixes.Add($"http://{address}:80/");
            _listener.Start();
            Task.Run(Serve);
        }

        public IPAddress Address { get; }
        public string OrderNumber { get; private set; } = "";
        public string Text { get; private set; } = "";
        public DisplayState State { get; private set; }
        public DateTime LastActivation { get; private set; } = DateTime.Now;

        /// <summary>
        /// A customer takes the order shown here.
        /// </summary>
        public void TakeOrder()
        {
            lock (_listener)
            {
                LastActivation = DateTime.Now;
                Console.WriteLine($"{this} (order taken)");
            }
        }

        public void Dispose() => _listener.Close();

        public override string ToString() =>
            $"{Address}: order \"{OrderNumber}\", text \"{Text}\", {State}, last activation {LastActivation:HH:mm:ss.fff}";

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                Handle(await _listener.GetContextAsync());
            }
        }

        private void Handle(HttpListenerContext context)
        {
            using var response = context.Response;
            if (context.Request.Url.AbsolutePath != "/platform")
            {
                response.StatusCode = 404;
                return;
            }

            lock (_listener)
            {
                if (context.Request.HttpMethod == "POST")
                {
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var param = JsonConvert.DeserializeAnonymousType(body, new { OrderNumber = "", Text = "" });
                    OrderNumber = param.OrderNumber ?? "";
                    Text = param.Text ?? "";
                    State = string.IsNullOrWhiteSpace(OrderNumber) ? DisplayState.NotSet : DisplayState.OrderShown;
                    Console.WriteLine(this);
                }

                var answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { OrderNumber, Text, LastActivation, State }));
                response.ContentType = "application/json";
                response.OutputStream.Write(answer, 0, answer.Length);
            }
        }
    }
}
