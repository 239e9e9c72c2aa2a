/*
 * Drives the registration screen and the CoreDRM helpers against a local gateway on a loopback
 * port, reached through the http_proxy environment variable. The first test checks the form's
 * input limits, the refusal message and the connection-failure path, which ends at MainMenu with
 * no key stored. The second checks CoreDRM's stored defaults, its encode and decode round trips,
 * and its HTTP exchange. Each test stops its gateway in a finally block, and the first also clears
 * the proxy.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The registration screen against the licence gateway stand-in, and CoreDRM.
public class RegistrationTests : GameTest
{
	static int StartGateway(out TcpListener listener)
	{
		// Port 0 lets the OS pick a free port; the listener is copied into l because a lambda
		// can't capture an out parameter.
		TcpListener l = listener = Gateway.Start(0);
		// A background thread can't keep the test process alive while Serve is still blocked.
		new Thread(() => Gateway.Serve(l)) { IsBackground = true }.Start();
		return ((IPEndPoint)l.LocalEndpoint).Port;
	}

	static int FreePort()
	{
		// Binds and then releases a port, so a later connection to it should be refused, giving
		// the error path.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// field counts only text fields, in control order: 0 is the first and 1 is the second.
	/// </summary>
	static string Text(int field) { return GUI.controls.Where(c => c.kind == "textfield").ElementAt(field).text; }

	[Fact]
	public void TheGatewayRefusesAndTheFormShowsWhy()
	{
		TcpListener gateway;
		int port = StartGateway(out gateway);
		try
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
			Load("Registration");
			Type("", new string('e', 205));
			Assert.Equal(200, Text(0).Length);
			Type("", "ABCD-1234-EFGH-5678-IJKL");
			// The 24-character serial is cut to 19 characters, four groups of four; the refusal
			// message shows it without dashes.
			Assert.Equal("ABCD-1234-EFGH-5678", Text(1));
			Click("SUBMIT");
			Assert.True(Shows("Please wait..."));
			Run(2);
			Assert.True(Shows("Registration refused. The serial number ABCD1234EFGH5678 is not valid for this game."));
			Click("BACK");
			Assert.True(Shows("SUBMIT"));

			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort());
			Click("SUBMIT", 3);
			Assert.True(Shows("Error on connecting to server. Please check if there is any firewall blocking the connection."));
			Click("back to Main Menu");
			Run(2);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.False(PlayerPrefs.HasKey("key"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("http_proxy", null);
			gateway.Stop();
		}
	}

	[Fact]
	public void CoreDrmKeepsItsProtocol()
	{
		CoreDRM.Init();
		Assert.Equal("0000-0000-0000-0000", PlayerPrefs.GetString("key"));
		Assert.Equal("not-registered", PlayerPrefs.GetString("hashkey"));

		string sealedKey = CoreDRM.EncryptKeyPHP("ABCD1234");
		Assert.Equal("ABCD1234", CoreDRM.DecryptKeyPHP(sealedKey));
		// Keeps the first 32 characters of the sealed key and replaces the rest with a different
		// encoded value, so decryption yields an empty string.
		Assert.Equal("", CoreDRM.DecryptKeyPHP(sealedKey.Substring(0, 32) + CoreDRM.EncodeTo64("ABCD1235")));
		Assert.Equal("hello", CoreDRM.DecodeFrom64(CoreDRM.EncodeTo64("hello")));
		Assert.Equal("", CoreDRM.DecodeFrom64("%%"));
		Assert.Equal("5d41402abc4b2a76b9719d911017c592", CoreDRM.FastMD5("hello"));
		Assert.Equal("abc", CoreDRM.XOR1(CoreDRM.XOR1("abc", 'k'), 'k'));
		Assert.Equal(12, CoreDRM.RandString(12).Length);

		CoreDRM.RegisterGame("ABCD1234EFGH5678");
		Assert.Equal("ABCD-1234-EFGH-5678", PlayerPrefs.GetString("key"));
		Assert.NotEqual("not-registered", PlayerPrefs.GetString("hashkey"));
		CoreDRM.Init();
		Assert.Equal("ABCD-1234-EFGH-5678", PlayerPrefs.GetString("key"));

		TcpListener gateway;
		int port = StartGateway(out gateway);
		try
		{
			string reply = CoreDRM.HttpSendAndReceive("http://127.0.0.1:" + port + "/gateway.php", "action=register&email=&key=&game=");
			Assert.EndsWith("Registration refused. An e-mail address is required.", reply);
			Assert.NotEqual("09a9", CoreDRM.DecryptKeyPHP(reply.Split('\n')[0]));
		}
		finally { gateway.Stop(); }
		// The freed port makes the post fail, so the call returns null and logs the error.
		Assert.Null(CoreDRM.HttpSendAndReceive("http://127.0.0.1:" + FreePort() + "/gateway.php", "action=register"));
		Assert.Contains("Error: HttpPost:", log.ToString());
	}
}
