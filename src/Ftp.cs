using UnityEngine;
using System.IO;
using System.Net;

public class Ftp : MonoBehaviour
{
	// The shared-maps server; the menu scene sets these from a setting.
	public string serwer;
	public int port;
	public string uzytkownik;
	public string haslo;

	/// <summary>
	/// Sends the packed campaign at sciezka to the server as nazwa.txt. Any failure is thrown to
	/// the caller, so its "Something went wrong." stays on screen.
	/// </summary>
	public void EnableFTP(string sciezka, string nazwa)
	{
		FtpWebRequest zadanie = (FtpWebRequest)WebRequest.Create("ftp://"+serwer+":"+port+"/"+nazwa+".txt");
		zadanie.Method = WebRequestMethods.Ftp.UploadFile;
		zadanie.Credentials = new NetworkCredential(uzytkownik, haslo);
		zadanie.UsePassive = true;
		zadanie.UseBinary = true;
		zadanie.KeepAlive = false;
		byte[] dane = File.ReadAllBytes(sciezka);
		zadanie.ContentLength = dane.Length;
		using(Stream strumien = zadanie.GetRequestStream())
			strumien.Write(dane, 0, dane.Length);
		zadanie.GetResponse().Close();
	}
}
