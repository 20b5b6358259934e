/*
 * Exposes the synchronizer as a remotable object that keeps one current GUID and forwards each
 * call to the SyncObsluga instance returned for that GUID. PrzelaczBaze and the three-argument
 * Start record the GUID and set up connections. They then run either the Nexo or the regular
 * initialization, depending on the instance's DlaNexo flag. The one-argument Start reinitializes
 * the instance already selected, after writing the settings to the single-base configuration file.
 * Task, definition and settings calls are thin pass-throughs, while log retrieval goes to the
 * static Log buffer.
 */
using System;
using System.Collections.Generic;
using Forest.Common;
using Forest.Common.DB;
using Forest.Common.XML;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Forest.Licencje;

namespace Forest.Synchronizator
{
	public class InterfejsSynchronizatora : MarshalByRefObject, ISynchronizator
	{
		/// <summary>
		/// Serializes the initialization paths and ZwrocUstawieniaBazy, so reading the settings
		/// waits for any switch that is in progress.
		/// </summary>
		object lockObject = new object();
		/// <summary>
		/// Selects which SyncObsluga instance every forwarding method works on; it stays null until
		/// PrzelaczBaze or the three-argument Start assigns it.
		/// </summary>
		string m_biezacyGuid;

		public void PrzelaczBaze(DBUstawienia ustawienia, string guid)
		{
			lock (lockObject)
			{
				m_biezacyGuid = guid;
				SyncObsluga obsluga = SyncObsluga.ZwrocInstancje(m_biezacyGuid);
				obsluga.InicjalizujPolaczenia(ustawienia, 1);
				if (obsluga.DlaNexo)
				{
					obsluga.InicjalizujNexo(ustawienia, true);
				}
				else
				{
					obsluga.Inicjalizuj(ustawienia, true);
				}
			}
		}

		public void InicjujUstawieniaMenedzera(SystemZewnetrznyUstawienia ustawienia)
		{
			SyncObsluga.F_inicjujUstawieniaMenedzera(ustawienia);
		}

		public void Start(DBUstawienia ustawienia, SystemZewnetrznyUstawienia gtUstawienia, string guid)
		{
			// A missing settings object ends the call before the GUID is changed, so the
			// previously selected instance stays current.
			if (gtUstawienia == null) return;
			if (ustawienia == null) return;
			m_biezacyGuid = guid;
			lock (lockObject)
			{
				// Loads the external-system settings into SyncObsluga first, then initializes the
				// instance the same way PrzelaczBaze does.
				SyncObsluga.F_inicjujUstawieniaMenedzera(gtUstawienia);
				SyncObsluga obsluga = SyncObsluga.ZwrocInstancje(m_biezacyGuid);
				obsluga.InicjalizujPolaczenia(ustawienia, 1);
				if (obsluga.DlaNexo)
				{
					obsluga.InicjalizujNexo(ustawienia, true);
				}
				else
				{
					obsluga.Inicjalizuj(ustawienia, true);
				}
			}
		}

		/// <summary>
		/// Works on whichever GUID was set last and passes 0 and false where the GUID-taking paths
		/// pass 1 and true; it also first saves the settings as XML to
		/// Global.PlikKonfiguracjiPolaczeniaJednaBaza.
		/// </summary>
		public void Start(DBUstawienia ustawienia)
		{
			if (ustawienia == null) return;
			lock (lockObject)
			{
				ForestXML.SaveToXML(new ForestXML(ustawienia), Global.PlikKonfiguracjiPolaczeniaJednaBaza);
				SyncObsluga obsluga = SyncObsluga.ZwrocInstancje(m_biezacyGuid);
				obsluga.InicjalizujPolaczenia(ustawienia, 0);
				if (obsluga.DlaNexo)
				{
					obsluga.InicjalizujNexo(ustawienia, false);
				}
				else
				{
					obsluga.Inicjalizuj(ustawienia, false);
				}
			}
		}

		public SyncRaport ZwrocStanZadania(int zadanieId)
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).ZwrocStanZadania(zadanieId);
		}

		public List<SyncHarmonogram> ZwrocListeZadan()
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).ZwrocListeZadan();
		}

		public int DodajZadanie(SyncHarmonogram zadanie)
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).DodajZadanie(zadanie);
		}

		public void ModyfikujZadanie(SyncHarmonogram zadanie)
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).ModyfikujZadanie(zadanie);
		}

		public void UsunZadanie(int zadanieId)
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).UsunZadanie(zadanieId);
		}

		public void PrzerwijWykonywanieZadania(int zadanieId)
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).PrzerwijZadanie(zadanieId);
		}

		public void UruchomZadanieRecznie(int zadanieId, bool kreator)
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).UruchomRecznie(zadanieId, kreator);
		}

		public SyncDefinicja ZwrocDefinicjeSynchronizacji()
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).ZwrocDefinicjeSynchronizacji();
		}

		public void ModyfikujDefinicjeSynchronizacji(SyncDefinicja definicja)
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).ModyfikujDefinicje(definicja);
		}

		public void Stop()
		{
			SyncObsluga.ZwrocInstancje(m_biezacyGuid).Zabij();
		}

		public string SynchronizujPojedynczy(Uzytkownik zlecajacy, Dokument d)
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).SynchronizujPojedynczy(zlecajacy, d);
		}

		/// <summary>
		/// Log.ZwrocWpisy returns the whole accumulated log the first time a given tiki value asks.
		/// Later requests with that value get only entries added since the previous request by any
		/// caller.
		/// </summary>
		public string ZwrocWpisyLogu(long tiki)
		{
			return Log.ZwrocWpisy(tiki);
		}

		public SystemZewnetrznyUstawienia ZwrocUstawieniaSystemuZewnetrznego()
		{
			return  SyncObsluga.ZwrocInstancje(m_biezacyGuid).ZwrocUstawieniaSystemuZewnetrznego();
		}

		public DBUstawienia ZwrocUstawieniaBazy()
		{
			lock (lockObject)
			{
				return SyncObsluga.ZwrocInstancje(m_biezacyGuid).ZwrocUstawieniaBazy();
			}
		}

		public bool DzialaWModeluCentralnym()
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).DzialaWModeluCentralnym();
		}

		/// <summary>
		/// Returns true when the definition does not require warehouse exclusivity or when the
		/// instance serves Nexo; only otherwise does the instance decide for the given warehouse
		/// id.
		/// </summary>
		public bool CzyMoznaZablokowacMagazyn(int idMagazynu)
		{
			SyncObsluga obsluga = SyncObsluga.ZwrocInstancje(m_biezacyGuid);
			bool wymaganoWylacznosciMag = SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu;
			if (!wymaganoWylacznosciMag) //lokalna synchro, nie interesuje nas blokada
			{
				return true;
			}
			//czy system zewnetrzny nie jest obsluzony przez nasza synchronizacje - wtedy etap nie ma znaczenia
			return obsluga.DlaNexo || obsluga.CzyMoznaZablokowacMagazyn(idMagazynu);
		}

		/// <summary>
		/// Returning null gives the remoted object no lease, so remoting never disconnects it for
		/// being idle.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(
System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public InformacjeLicencyjneNavireo PobierzLicencjeZNavireo(int liczbaLicencji)
		{
			return SyncObsluga.ZwrocInstancje(m_biezacyGuid).PobierzLicencjeZNavireo(liczbaLicencji);
		}
	}
}
