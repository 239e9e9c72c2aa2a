// Stand-in for the game's licence gateway: a small HTTP server on a loopback port (the argument)
// that answers the registration form (action, key, email, game) in the layout that the game reads:
// status, serial and message, split by "\n#\n". As a stand-in for a licence server it always
// refuses: the status never accepts, no serial is sent, and the message says why from the form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Gateway
{
	public static void Main(string[] args)
	{
		TcpListener listener = Start(int.Parse(args[0]));
		Console.WriteLine("licence gateway stand-in on 127.0.0.1:" + args[0]);
		Serve(listener);
	}

	public static TcpListener Start(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		return listener;
	}

	public static void Serve(TcpListener listener)
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			using (client)
			{
				try { Answer(client.GetStream()); }
				catch (IOException e) { Console.WriteLine("gateway: " + e.Message); }
			}
		}
	}

	static void Answer(NetworkStream stream)
	{
		stream.ReadTimeout = 10000;
		List<byte> head = new List<byte>();
		while (head.Count < 4 || Encoding.ASCII.GetString(head.GetRange(head.Count - 4, 4).ToArray()) != "\r\n\r\n")
		{
			int b = stream.ReadByte();
			if (b < 0) return;
			head.Add((byte)b);
		}
		int length = 0;
		foreach (string line in Encoding.ASCII.GetString(head.ToArray()).Split("\r\n"))
		{
			if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
			if (line.StartsWith("Expect: 100-continue", StringComparison.OrdinalIgnoreCase)) Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
		}
		byte[] body = new byte[length];
		for (int read = 0; read < length;)
		{
			int n = stream.Read(body, read, length - read);
			if (n <= 0) return;
			read += n;
		}
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in Encoding.ASCII.GetString(body).Split('&'))
		{
			string[] kv = pair.Split('=', 2);
			if (kv.Length == 2) form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
		}
		byte[] reply = Encoding.UTF8.GetBytes(Reply(form));
		Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(reply, 0, reply.Length);
	}

	static void Write(Stream stream, string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		string value;
		return form.TryGetValue(name, out value) ? value.Trim() : "";
	}

	public static string Reply(Dictionary<string, string> form)
	{
		string key = Field(form, "key"), email = Field(form, "email");
		string serial = key.Length > 32 ? CoreDRM.DecryptKeyPHP(key) : "";
		string why;
		if (Field(form, "action") != "register") why = "Unknown request.";
		else if (email.Length == 0) why = "An e-mail address is required.";
		else if (serial.Length == 0) why = "The serial number is missing or could not be read.";
		else why = "The serial number " + serial + " is not valid for this game.";
		return CoreDRM.EncryptKeyPHP("0e01") + "\n#\n\n#\nRegistration refused. " + why;
	}
}
