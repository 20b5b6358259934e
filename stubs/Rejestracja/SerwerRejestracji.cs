// Stands in for the licence maker's licence server (online registration and activation, the
// registration service of licence extension codes, the registration verifier's program reports).
// It listens on this machine at the address of the AdresSerweraLicencji setting, reads each
// request and refuses it, in the form the program's own clients read: an XML "response" with
// status ERROR, a SOAP response of registerExtension with status ERROR, a SOAP fault for the
// verifier. It never grants, activates or registers anything.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Forest.Licencje.Rejestracja
{
	public class SerwerRejestracji : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly Thread m_watek;

		public SerwerRejestracji() : this(Properties.Settings.Default.AdresSerweraLicencji)
		{
		}

		public SerwerRejestracji(string adres)
		{
			m_listener.Prefixes.Add(adres);
			m_listener.Start();
			m_watek = new Thread(Obsluguj) { IsBackground = true };
			m_watek.Start();
		}

		private void Obsluguj()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext kontekst;
				try
				{
					kontekst = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				try
				{
					Odpowiedz(kontekst);
				}
				catch (Exception ex) when (ex is IOException || ex is HttpListenerException || ex is ObjectDisposedException)
				{
					// The client went away mid-answer; the next request is served as usual.
				}
			}
		}

		private static void Odpowiedz(HttpListenerContext kontekst)
		{
			string zadanie;
			using (var czytnik = new StreamReader(kontekst.Request.InputStream, Encoding.UTF8))
				zadanie = czytnik.ReadToEnd();

			string sciezka = kontekst.Request.Url.AbsolutePath;
			string odpowiedz;
			int kod = 200;
			if (sciezka.EndsWith("/aktywacja"))
			{
				odpowiedz = "<?xml version=\"1.0\" encoding=\"utf-8\"?><response><status>ERROR</status><message>"
					+ Odmowa(ElementGlowny(zadanie) + " " + Element(zadanie, "license-number")) + "</message></response>";
			}
			else if (sciezka.EndsWith("/RegistrationService"))
			{
				odpowiedz = Koperta("<registerExtensionResponse xmlns=\"http://insert.com.pl/webservices/RegistrationService\"><response>"
					+ "<message xmlns=\"\">" + Odmowa("registerExtension " + Element(zadanie, "licenseCode")) + "</message>"
					+ "<status xmlns=\"\">ERROR</status></response></registerExtensionResponse>");
			}
			else
			{
				kod = 500;
				odpowiedz = Koperta("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>"
					+ Odmowa(sciezka + " " + Element(zadanie, "NIP")) + "</faultstring></soap:Fault>");
			}

			byte[] bajty = Encoding.UTF8.GetBytes(odpowiedz);
			kontekst.Response.StatusCode = kod;
			kontekst.Response.ContentType = "text/xml; charset=utf-8";
			kontekst.Response.ContentLength64 = bajty.Length;
			kontekst.Response.OutputStream.Write(bajty, 0, bajty.Length);
			kontekst.Response.OutputStream.Close();
		}

		private static string Odmowa(string co)
		{
			return SecurityElement.Escape("Serwer licencji odmawia: " + co.Trim());
		}

		private static string Koperta(string tresc)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ tresc + "</soap:Body></soap:Envelope>";
		}

		private static string ElementGlowny(string xml)
		{
			try
			{
				var dokument = new XmlDocument();
				dokument.LoadXml(xml);
				return dokument.DocumentElement.LocalName;
			}
			catch (XmlException)
			{
				return string.Empty;
			}
		}

		private static string Element(string xml, string nazwa)
		{
			try
			{
				var dokument = new XmlDocument();
				dokument.LoadXml(xml);
				foreach (XmlNode wezel in dokument.GetElementsByTagName("*"))
					if (wezel.LocalName == nazwa)
						return wezel.InnerText;
			}
			catch (XmlException)
			{
			}
			return string.Empty;
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}
}
