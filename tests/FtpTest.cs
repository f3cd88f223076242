/*
 * Exercises sharing the editor's campaign by uploading it over FTP, with GRA_FTP_PORT pointing the
 * game at a port on the loopback address. KampaniaDocieraNaSerwer starts a writable pyftpdlib
 * server over a fresh temp folder and checks the uploaded file and that a second share is refused.
 * OdmowyUdostepnienia leaves the port unserved and checks each refusal and failure message. Both
 * tests clear the variable in finally, so it cannot leak into other tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Testy
{
	/// <summary>Sharing the editor's campaign, against a real FTP server (pyftpdlib) on this machine.</summary>
	public class FtpTest
	{
		const string Menu = "Menu";
		const string Naglowek = "Gracz\n12345678901234567890\n2;1;3\n";
		const string Poziom = "0;0;0;-2;0;2;0\n0\n100000;-100000;100004;-99980";

		/// <summary>
		/// Port 0 lets the OS choose a free loopback port, which is read back and released at once;
		/// it is only likely, not certain, to still be free when the server binds it.
		/// </summary>
		static int WolnyPort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>An account and the editor's campaign with one level, as the editor leaves them.</summary>
		static void Przygotuj(string folder, string rekord)
		{
			File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "Konto\tGracz\n");
			File.WriteAllText(Path.Combine(folder, "Edytor.txt"), Naglowek + rekord);
			File.WriteAllText(Path.Combine(folder, "Edytor-0.txt"), Poziom);
		}

		/// <summary>
		/// Reads the text of the menu's message window, where WyslijStart reports its outcome.
		/// </summary>
		static string Komunikat(Sesja s) => s.Znajdz(Menu).GetComponent<MenuGlowne>().komunikat.GetComponentInChildren<Text>().text;

		static string Wyslij(Sesja s)
		{
			// Ten frames give the upload time to finish before the message is read.
			s.Wykonaj("call " + Menu + " WyslijStart", "frames 10");
			return Komunikat(s);
		}

		[Fact]
		public void KampaniaDocieraNaSerwer()
		{
			int port = WolnyPort();
			string katalog = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(katalog);
			using var serwer = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d {katalog}") { RedirectStandardError = true });
			// Stderr is redirected and then drained asynchronously, so a full pipe cannot stall
			// the server.
			serwer.BeginErrorReadLine();
			Environment.SetEnvironmentVariable("GRA_FTP_PORT", port + "");
			try
			{
				// Polls for at most 100 × 50 ms = 5 s; if the server never answers, the loop
				// simply ends and the assertions below fail.
				for (int i = 0; i < 100 && !Slucha(port); i++) Thread.Sleep(50);
				using var s = new Sesja(przygotuj: f => Przygotuj(f, "0;0;0;0;35.5"));
				Assert.Equal("Shared!", Wyslij(s));
				// The file is named after the header's 20-digit second line. Its third line
				// "2;1;3" becomes "0;4;0", and the level file's text follows the record after a
				// "*".
				Assert.Equal("Gracz\n12345678901234567890\n0;4;0\n0;0;0;0;35.5*" + Poziom, File.ReadAllText(Path.Combine(katalog, "12345678901234567890.txt")));
				// The same session refuses a second share.
				Assert.Equal("Restart application to share map again.", Wyslij(s));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GRA_FTP_PORT", null);
				serwer.Kill();
				serwer.WaitForExit();
				Directory.Delete(katalog, true);
			}
		}

		static bool Slucha(int port)
		{
			// A completed TCP connect is taken to mean the server is accepting.
			try { using var k = new TcpClient("127.0.0.1", port); return true; }
			catch (SocketException) { return false; }
		}

		[Fact]
		public void OdmowyUdostepnienia()
		{
			// Nothing listens on this port, so any upload attempt fails.
			Environment.SetEnvironmentVariable("GRA_FTP_PORT", WolnyPort() + "");
			try
			{
				using var s = new Sesja(przygotuj: f => Przygotuj(f, "0;0;0;0;35.5"));
				// A header with no record line means the campaign has no level.
				File.WriteAllText(Path.Combine(s.Folder, "Edytor.txt"), Naglowek.TrimEnd('\n'));
				Assert.Equal("You must create at least one level.", Wyslij(s));
				File.WriteAllText(Path.Combine(s.Folder, "Edytor.txt"), Naglowek + "0;0;0;0;35.5\n0;0;0;0;10000");
				// The second record's time, 10000, counts as unset, and the message names it as
				// level 2.
				Assert.Equal("You didn't set time to map: 2", Wyslij(s));
				// The server is down: the upload throws, the message stays, and the menu goes on.
				File.WriteAllText(Path.Combine(s.Folder, "Edytor.txt"), Naglowek + "0;0;0;0;35.5");
				// The failing upload's exception shows up in the command output, while the menu
				// keeps running.
				Assert.Contains("Exception: System.Net.WebException", s.Wykonaj("call " + Menu + " WyslijStart", "frames 10"));
				Assert.Equal("Something went wrong.", Komunikat(s));
				// With no reachability the share stops before any upload and shows its own
				// message.
				Application.internetReachability = NetworkReachability.NotReachable;
				Assert.Equal("Connection failed!", Wyslij(s));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GRA_FTP_PORT", null);
			}
		}
	}
}
