// Stand-in for the ad network's servers: the router (get_sizes), the ad exchange, the creative
// host and the impression and click pixels. A small HTTP server on 127.0.0.1 that the engine
// stand-in's WWW reaches as its http_proxy, so the SDK's own URLs stay as they are and no request
// leaves this machine; it answers each request by the host and path of its absolute URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class AdNetworkServer
{
	static readonly byte[] pixel = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

	TcpListener listener;
	int served;

	/// <summary>
	/// The absolute URL of every request, in the order they came.
	/// </summary>
	public List<string> received { get; } = new List<string>();

	/// <summary>
	/// When set, answers every request in place of the network (null: not found).
	/// </summary>
	public Func<Uri, byte[]> answer;

	public int port { get; private set; }

	public static AdNetworkServer Start(int port)
	{
		AdNetworkServer server = new AdNetworkServer();
		server.listener = new TcpListener(IPAddress.Loopback, port);
		server.listener.Start();
		server.port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
		Task.Run(server.Accept);
		return server;
	}

	public void Stop() { listener.Stop(); }

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string type = "application/json";
			byte[] body = null;
			int status = 200;
			if (request.Length == 3 && Uri.TryCreate(request[1], UriKind.Absolute, out Uri url))
			{
				lock (received) received.Add(url.ToString());
				body = answer != null ? answer(url) : Answer(url, ref type);
			}
			if (body == null)
			{
				status = 404;
				body = Encoding.ASCII.GetBytes("not found");
			}
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
				+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}

	/// <summary>
	/// The router's size tables and exchange address, an ad built from the exchange request, the
	/// placeholder creatives, and the pixels, each of which it names on the console.
	/// </summary>
	byte[] Answer(Uri url, ref string type)
	{
		var query = HttpUtility.ParseQueryString(url.Query);
		if (url.AbsolutePath.EndsWith("/get_sizes"))
		{
			return Encoding.UTF8.GetBytes("{\"BannerSizes\": {\"Widths\": [468, 320, 300], \"Heights\": [[60], [50], [250, 50]]},"
				+ " \"InterstitialSizes\": {\"Widths\": [320, 300], \"Heights\": [[480], [250]]},"
				+ " \"exchange_url\": \"http://exchange.adnetwork.example/get_ad\"}");
		}
		if (url.Host.StartsWith("imps.") || url.Host.StartsWith("clicks."))
		{
			Console.WriteLine("Ad network: " + (url.Host.StartsWith("imps.") ? "impression" : "click") + " pixel " + url.Query);
			type = "image/gif";
			return pixel;
		}
		if (url.Host.StartsWith("cdn."))
		{
			Stream file = typeof(AdNetworkServer).Assembly.GetManifestResourceStream("AdNetwork" + url.AbsolutePath.Replace('/', '.'));
			if (file == null) return null;
			type = url.AbsolutePath.EndsWith(".gif") ? "image/gif" : "image/png";
			MemoryStream bytes = new MemoryStream();
			file.CopyTo(bytes);
			return bytes.ToArray();
		}
		if (string.IsNullOrEmpty(query["id"]))
		{
			return Encoding.UTF8.GetBytes("{\"status\": \"error\", \"error_msg\": \"no publisher id\"}");
		}
		string[] size = (query["size"] ?? "320x50").Split('x');
		int ad = System.Threading.Interlocked.Increment(ref served);
		string creative = query["ad_type"] == "i" ? "creative.png" : "creative.gif";
		return Encoding.UTF8.GetBytes("{\"status\": \"ok\", \"ads\": [{\"type\": \"image\", \"width\": " + size[0] + ", \"height\": " + size[1]
			+ ", \"creative_url\": \"http://cdn.adnetwork.example/" + creative + "\", \"click_url\": \"http://www.adnetwork.example/landing?ad=" + ad
			+ "\", \"pixel_imp\": \"http://imps.adnetwork.example/pixel.gif?ad=" + ad + "&\", \"pixel_click\": \"http://clicks.adnetwork.example/pixel.gif?ad=" + ad + "&\"}]}");
	}
}
