/*
 * Exports invoices from the Forest database to the trading system through the Sfera API, in two
 * nearly identical variants: SynchronizujFakturyUproszczone and SynchronizujFaktury. Each variant
 * takes the shared m_lockObject, marks its part of the SyncRaport as running, synchronizes
 * counterparties, resolves the main warehouse, logs in to Sfera and prepares a preliminary PW
 * document before it walks the document list. For each document it writes a report entry, locks
 * the document id, skips documents already synchronized, rejects inactive counterparties, writes
 * the rest with F_zapiszDoGT and records the outcome. The outer finally saves the report, closes
 * the PW, logs out of Sfera and logs the Czasomierz timings. The variants differ only in the list
 * query flag, the report fields and the FSU versus FS entry methods.
 */
using Forest.Common;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;
using Forest.Synchronizator.Sfera;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Forest.Common.DB;

namespace Forest.Synchronizator
{
	/// <summary>
	/// Zadanie synchronizacji
	/// </summary>
	public partial class Synchronizacja
	{
		#region Synchronizacja faktur uproszczonych

		/// <summary>
		/// Synchronizacja faktur uproszczonych
		/// </summary>
		/// <param name="definicja">Definicja zadania synchronizacji</param>
		/// <param name="raport">Raport części synchronizacji</param>
		public void SynchronizujFakturyUproszczone(SyncDefinicja definicja, SyncRaport raport)
		{
			// Both methods lock the same m_lockObject, so a simplified and a regular invoice run
			// on this object never overlap. The whole run happens inside the lock, including the
			// Sfera logout in the outer finally.
			lock (m_lockObject)
			{
				// Czasomierz is reset at the start of each run. Each Uchwyt opened below is ended
				// with Zakoncz, so the summary logged at the end covers each stage.
				Czasomierz.Resetuj();
				Uchwyt u1 = Czasomierz.RozpocznijPomiar("Synchronizacja faktur uproszczonych");
				string infoPW = "";
				try
				{
					Uchwyt uC = Czasomierz.RozpocznijPomiar("Część stała");

					// The placeholder is removed with Replace in both finally blocks rather than
					// relying on it being overwritten, because skipped or waiting documents never
					// change the info text.
					raport.EksportFakturUproszczonychInfo = "przygotowywanie...";
					raport.EksportFakturUproszczonych = SyncStatusEnum.TrwaWykonywanie;
					
					Uchwyt ur = Czasomierz.RozpocznijPomiar("Raport");
					// Saving the running status now makes it visible in the report before any
					// counterparty or Sfera work starts.
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					ur.Zakoncz();

					Uchwyt uk = Czasomierz.RozpocznijPomiar("Eksport kontrahentów");
					string infoKontrahenci;
					// Counterparties are updated and then exported before any invoice is written.
					// An invoice whose counterparty still has no external id after this fails at
					// the lookup inside the loop.
					F_aktualizujKontrahentow(null, out infoKontrahenci);
					F_eksportujKontrahentow(null, out infoKontrahenci);
					uk.Zakoncz();
					
					Wynik wynik;
					// A missing main warehouse throws. The outer generic catch turns this into
					// status Bledy with the message 'Brak ustawionego magazynu.', and the outer
					// finally still runs.
					int? idMagazynu = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
					if (!idMagazynu.HasValue)
					{
						log.Error("synchronizacja faktur uproszczonych pobieranie id magazynu glownego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
						throw new Exception("Brak ustawionego magazynu.");
					}

					Uchwyt ul = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
					// The login uses the requesting user's external id, the warehouse and the
					// password. It comes before PW preparation and the document writes, and its
					// matching F_WylogujZeSfery call is in the outer finally.
					F_LogujDoSfery(raport.Zlecajacy.IdZewn, idMagazynu, raport.ZlecajacyHaslo);
					ul.Zakoncz();

					//pobranie listy dokumentow
					Uchwyt ud = Czasomierz.RozpocznijPomiar("Pobieranie listy dokumentów");

					// The extra true argument is what separates this query from the regular
					// invoice run, which asks for the same document type without it.
					List<Dokument> dokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum.Faktura, true);

					ud.Zakoncz();

					// If reading the active counterparty ids fails, the list stays null. The
					// inactive-counterparty check is then skipped for every document instead of
					// failing the run.
					List<int> IdAktywnychKontrahentow = null;
					try
					{
						IdAktywnychKontrahentow = m_SystemZewnDB.F_pobierzIdAktywnychKh();
					}
					catch (Exception)
					{
					}
					// bezBledy turns false on any per-document error and decides the final status,
					// OK or Bledy. ctr counts only documents found not yet synchronized: with 5
					// documents of which 2 were already synchronized, the last message reads '(3 z
					// 5)'.
					bool bezBledy = true;
					int ctr = 1;

					//Tworzenie PW
					Uchwyt u2 = Czasomierz.RozpocznijPomiar("Tworzenie PW wstępnego");
					string information;
					// F_przygotujWstepnePW receives the whole list before the loop. A non-null
					// info replaces the progress text, and only the exact PW-numbering warning is
					// kept in infoPW so it can be restored after the loop.
					F_przygotujWstepnePW(definicja, dokumenty, idMagazynu.Value, out information);
					u2.Zakoncz();
					if (information != null)
					{
						raport.EksportFakturUproszczonychInfo = information;
						if (information.Equals("Wystąpiły problemy z wystawieniem automatycznego dokumentu PW, numeracja została odpowiednio zmieniona"))
							infoPW = information;
					}
					uC.Zakoncz();
					// A single list is reused and holds one id per iteration, so documents are
					// locked one at a time.
					List<int> idDoZablokowania = new List<int>();
					foreach (Dokument dok in dokumenty)
					{
						Uchwyt u1_1 = Czasomierz.RozpocznijPomiar("Dokument", dok.NumerPelny);
						// Thread.Sleep is outside the per-document try, so an interrupt raised
						// here goes straight to the outer ThreadInterruptedException handler,
						// which cancels the whole part.
						Thread.Sleep(1);
						// The entry is inserted as TrwaWykonywanie with no remarks. It is updated
						// with its final status later, either in the finally or in the waiting
						// branch.
						SyncRaport_FS_Wpis wpis = new SyncRaport_FS_Wpis(raport.Id, dok.Id, dok.NumerPelny, SyncStatusEnum.TrwaWykonywanie, null);
						
						Uchwyt us = Czasomierz.RozpocznijPomiar("Raport");
						m_ForestDB.SyncRaport_FSU_NowyWpis(wpis);
						us.Zakoncz();
						
						idDoZablokowania.Clear();
						idDoZablokowania.Add(dok.Id);
						// If the lock cannot be taken, the document is recorded as Oczekuje, and
						// neither ctr nor bezBledy changes. ZwolnijDokumenty is called only on the
						// branch where the lock was obtained.
						if (ZablokujDokumenty(idDoZablokowania))
						{
							try
							{
								// This check runs after locking, so a document marked as
								// synchronized after the list was fetched is recorded as Pominieto
								// instead of being written again.
								if (m_ForestDB.NieJestZsynchronizowany(dok.Id))
								{
									raport.EksportFakturUproszczonychInfo = String.Format("Zapis do systemu handlowego ({0} z {1})", ctr++, dokumenty.Count);
									// A counterparty with no external id is looked up again. If
									// the lookup throws, the new message says whether a
									// trading-system counterparty with the same NIP exists, and
									// the thrown Exception is handled by the generic catch below.
									if (dok.Kontrahent.IdZewn == null)
									{
										try
										{
											dok.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dok.Kontrahent.Id);
										}
										catch (Exception)
										{
											String msgToLog ="Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
											if (F_CzyIstniejeNIP(dok.Kontrahent.NIP))
											{
												msgToLog = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
											}
											throw new Exception(msgToLog);
										}
									}

									// A document is rejected only if the active list was loaded,
									// its counterparty is missing from that list and the
									// counterparty still exists in the trading system. The
									// continue still runs the finally, so the entry is saved and
									// the lock is released.
									if (IdAktywnychKontrahentow != null && !IdAktywnychKontrahentow.Contains(dok.Kontrahent.IdZewn.Value) && m_SystemZewnDB.F_istniejeKontrahent(dok.Kontrahent.IdZewn.Value))
									{
										wpis.Uwagi = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
										m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
										wpis.Status = SyncStatusEnum.Bledy;
										bezBledy = false;
										continue;
									}
						
									Uchwyt ut = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
									// The document is marked with status 1 and gets its
									// StatusUniewaznienia copied only after F_zapiszDoGT returns.
									// An exception before that skips both marks and ends in a
									// catch block, which uses status 2.
									F_zapiszDoGT(definicja, dok, idMagazynu.Value, out information);
									ut.Zakoncz();
									Uchwyt uv = Czasomierz.RozpocznijPomiar("Raport");
									
									m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 1, information);

									m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dok.Id, dok.StatusUniewaznienia);

									uv.Zakoncz();
									wpis.Status = SyncStatusEnum.OK;
									wpis.Uwagi = information;
								}
								else
								{
									wpis.Status = SyncStatusEnum.Pominieto;
									wpis.Uwagi = "Dokument został wcześniej zsynchronizowany";
								}
							}
							catch (COMException ex)
							{
								// Only COM errors get code-specific remarks. Unlike the generic
								// catch, this path does not call UsunzGT.
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								log.Error("eksport faktury uproszczonej ", ex);
								wpis.Status = SyncStatusEnum.Bledy;
								// błąd powtórzenia numeru dokumentu
								if (ex.ErrorCode == -2147217527)
								{
									wpis.Uwagi = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dok.NumerPelny;
								}// blad powtorzenia id kontrahenta (nie powinien sie w tym miejscu wystapic bo najpierw sa aktualizowani kontrahenci)
								else if (ex.ErrorCode == -2146825267)
								{
									wpis.Uwagi = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
									Wynik wynikA;
									Dictionary<int, int?> kontrahenci = new Dictionary<int, int?>();
									kontrahenci.Add(dok.Kontrahent.Id, null);
									// The dictionary maps the counterparty id to null and is
									// passed to the IdZewnPodmiotowAktualizuj update. If that
									// update fails, its message and SQL are appended to the
									// remarks.
									m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", kontrahenci, out wynikA);
									if (wynikA.RodzajBledu != Wynik.TypBledu.BezBledu)
									{
										wpis.Uwagi += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikA.Komunikat + " " + wynikA.ZapytanieSQL;
									}
								}
								else
								{
									wpis.Uwagi = GtNavireoSferaApi.TlumaczCOMException(ex);
								}
								
								m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
								bezBledy = false;
								ua.Zakoncz();
							}
							catch (ThreadAbortException)
							{
								// The entry is marked Anulowano, the document's external id is
								// passed to UsunzGT, and the abort is rethrown. The finally still
								// saves the entry and releases the lock before the outer handler
								// marks the whole part Anulowano.
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								wpis.Status = SyncStatusEnum.Anulowano;
								UsunzGT(dok.IdZewn);
								ua.Zakoncz();
								throw;
							}
							catch (Exception ex)
							{
								// Any other failure, including the counterparty lookup message
								// above, marks the document with status 2, passes its external id
								// to UsunzGT and lets the loop continue with the next document.
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								log.Error("eksport faktury ", ex);
								m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, ex.Message);
								UsunzGT(dok.IdZewn);
								wpis.Status = SyncStatusEnum.Bledy;
								wpis.Uwagi = ex.Message;
								bezBledy = false;
								ua.Zakoncz();
							}
							finally
							{
								// This finally runs for every locked document, including the
								// continue path, so each entry is saved and each successful
								// ZablokujDokumenty is matched by ZwolnijDokumenty.
								raport.EksportFakturUproszczonychInfo = raport.EksportFakturUproszczonychInfo.Replace("przygotowywanie...", "");
								Uchwyt ub = Czasomierz.RozpocznijPomiar("Raport");
								m_ForestDB.SyncRaport_FSU_PoprawWpis(wpis);
								ub.Zakoncz();
								u1_1.Zakoncz();
								ZwolnijDokumenty();
							}
						}
						else
						{
							wpis.Status = SyncStatusEnum.Oczekuje;
							wpis.Uwagi = "Dokument jest właśnie synchronizowany.";
							m_ForestDB.SyncRaport_FSU_PoprawWpis(wpis);
						}
					}
					// If the list is empty, the loop does nothing and the part ends as OK.
					raport.EksportFakturUproszczonych = bezBledy ? SyncStatusEnum.OK : SyncStatusEnum.Bledy;

					Uchwyt u3 = Czasomierz.RozpocznijPomiar("Raport");
					// The PW warning replaces the last progress text, so it is what remains in the
					// final report.
					if (!String.IsNullOrEmpty(infoPW))
					{
						raport.EksportFakturUproszczonychInfo = infoPW;
					}
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					u3.Zakoncz();
					// The return still runs the outer finally, so the report is saved there a
					// second time, along with closing the PW and logging out.
					return;
				}
				catch (ThreadInterruptedException)
				{
					// Cancellation exceptions set Anulowano and propagate to the caller. Every
					// other exception is absorbed below and recorded only as Bledy with a message.
					raport.EksportFakturUproszczonych = SyncStatusEnum.Anulowano;
					throw;
				}
				catch (ThreadAbortException)
				{
					raport.EksportFakturUproszczonych = SyncStatusEnum.Anulowano;
					throw;
				}
				catch (COMException COMEx)
				{
					raport.EksportFakturUproszczonych = SyncStatusEnum.Bledy;
					raport.EksportFakturUproszczonychInfo = GtNavireoSferaApi.TlumaczCOMException(COMEx);
				}
				catch (UnauthorizedAccessException UnauthEx)
				{
					log.Error("eksport faktur uproszczonych ", UnauthEx);

					raport.EksportFakturUproszczonych = SyncStatusEnum.Bledy;
					raport.EksportFakturUproszczonychInfo = String.Format(unauthorizedExceptionMessage, UnauthEx.Message);
				}
				catch (Exception ex)
				{
					raport.EksportFakturUproszczonych = SyncStatusEnum.Bledy;
					raport.EksportFakturUproszczonychInfo = ex.Message;
				}
				finally
				{
					// This block runs on success, on absorbed errors and on rethrown cancellations
					// alike. The report is saved before the Sfera PW is closed and the session is
					// logged out.
					raport.EksportFakturUproszczonychInfo = raport.EksportFakturUproszczonychInfo.Replace("przygotowywanie...", string.Empty);
					
					Uchwyt ua = Czasomierz.RozpocznijPomiar("raport");
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					ua.Zakoncz();

					Uchwyt ub = Czasomierz.RozpocznijPomiar("zamknij pw");
					m_sfera.ZamknijPW(definicja);
					ub.Zakoncz();
					Uchwyt uc = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
					F_WylogujZeSfery();
					uc.Zakoncz();
					
					u1.Zakoncz();
					// Timings are logged only after the whole run. The detail flag and the minimum
					// duration from UstawieniaDodatkowe decide which events appear in the log.
					log.InfoFormat("\n\n{0}\n\n", Czasomierz.ZwrocWyniki(UstawieniaDodatkowe.Instancja.WlaczLogSzczegolowy, UstawieniaDodatkowe.Instancja.MinimalnyCzasLogowanychZdarzen));
				}
			}
		}

		#endregion
		#region Synchronizacja faktur

		/// <summary>
		/// pobiera faktury do wystawienia w systemie GT NAVIREO
		/// </summary>
		/// <param name="definicja">Definicja zadania synchronizacji</param>
		/// <param name="raport">Raport części synchronizacji</param>
		public void SynchronizujFaktury(SyncDefinicja definicja, SyncRaport raport)
		{

			
			// This is the same lock the simplified variant takes, so the two runs are serialized
			// against each other.
			lock (m_lockObject)
			{
				Czasomierz.Resetuj();
				Uchwyt u1 = Czasomierz.RozpocznijPomiar("Synchronizacja faktur");
				string infoPW = "";
				try
				{
					Uchwyt uC = Czasomierz.RozpocznijPomiar("Część stała");

					// From here on the flow matches SynchronizujFakturyUproszczone step by step,
					// but uses EksportFaktur and EksportFakturInfo instead of the
					// simplified-invoice fields.
					raport.EksportFakturInfo = "przygotowywanie...";
					raport.EksportFaktur = SyncStatusEnum.TrwaWykonywanie;
					
					Uchwyt ur = Czasomierz.RozpocznijPomiar("Raport");
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					ur.Zakoncz();

					Uchwyt uk = Czasomierz.RozpocznijPomiar("Eksport kontrahentów");
					string infoKontrahenci;
					// As in the simplified run, counterparties are updated and then exported
					// before the warehouse lookup and the Sfera login.
					F_aktualizujKontrahentow(null, out infoKontrahenci);
					F_eksportujKontrahentow(null, out infoKontrahenci);
					uk.Zakoncz();
					
					Wynik wynik;
					int? idMagazynu = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
					if (!idMagazynu.HasValue)
					{
						log.Error("synchronizacja faktur pobieranie id magazynu glownego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
						throw new Exception("Brak ustawionego magazynu.");
					}

					Uchwyt ul = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
					F_LogujDoSfery(raport.Zlecajacy.IdZewn, idMagazynu, raport.ZlecajacyHaslo);
					ul.Zakoncz();

					//pobranie listy dokumentow
					Uchwyt ud = Czasomierz.RozpocznijPomiar("Pobieranie listy dokumentów");

					// Unlike the simplified run, the list query is called without the extra true
					// argument.
					List<Dokument> dokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum.Faktura);

					ud.Zakoncz();
					//pobieranie id kontrahentow ze stanem na poczatek synchronizacji lub null jesli sie nie uda
					List<int> IdAktywnychKontrahentow = null;
					try
					{
						IdAktywnychKontrahentow = m_SystemZewnDB.F_pobierzIdAktywnychKh();
					}
					catch (Exception)
					{
					}
					bool bezBledy = true;
					// ctr moves only for documents found not yet synchronized, while the total in
					// the message is the full list size.
					int ctr = 1;

					//Tworzenie PW
					Uchwyt u2 = Czasomierz.RozpocznijPomiar("Tworzenie PW wstępnego");
					string information;
					F_przygotujWstepnePW(definicja, dokumenty, idMagazynu.Value, out information);
					u2.Zakoncz();
					if (information != null)
					{
						raport.EksportFakturInfo = information;
						if (information.Equals("Wystąpiły problemy z wystawieniem automatycznego dokumentu PW, numeracja została odpowiednio zmieniona"))
							infoPW = information;
					}
					uC.Zakoncz();
					List<int> idDoZablokowania = new List<int>();
					foreach (Dokument dok in dokumenty)
					{
						Uchwyt u1_1 = Czasomierz.RozpocznijPomiar("Dokument", dok.NumerPelny);
						Thread.Sleep(1);
						SyncRaport_FS_Wpis wpis = new SyncRaport_FS_Wpis(raport.Id, dok.Id, dok.NumerPelny, SyncStatusEnum.TrwaWykonywanie, null);
						
						Uchwyt us = Czasomierz.RozpocznijPomiar("Raport");
						// Regular invoices use the FS entry methods, SyncRaport_FS_NowyWpis and
						// SyncRaport_FS_PoprawWpis, instead of the FSU ones.
						m_ForestDB.SyncRaport_FS_NowyWpis(wpis);
						us.Zakoncz();
						
						idDoZablokowania.Clear();
						idDoZablokowania.Add(dok.Id);
						// A failed lock leaves the document as Oczekuje without touching bezBledy,
						// so a document locked elsewhere does not make the part end with errors.
						if (ZablokujDokumenty(idDoZablokowania))
						{
							try
							{
								if (m_ForestDB.NieJestZsynchronizowany(dok.Id))
								{
									raport.EksportFakturInfo = String.Format("Zapis do systemu handlowego ({0} z {1})", ctr++, dokumenty.Count);
									if (dok.Kontrahent.IdZewn == null)
									{
										try
										{
											dok.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dok.Kontrahent.Id);
										}
										catch (Exception)
										{
											String msgToLog ="Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
											if (F_CzyIstniejeNIP(dok.Kontrahent.NIP))
											{
												msgToLog = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
											}
											throw new Exception(msgToLog);
										}
									}

									// The three conditions are evaluated left to right, so the
									// trading-system existence query runs only for counterparties
									// absent from a loaded active list.
									if (IdAktywnychKontrahentow != null && !IdAktywnychKontrahentow.Contains(dok.Kontrahent.IdZewn.Value) && m_SystemZewnDB.F_istniejeKontrahent(dok.Kontrahent.IdZewn.Value))
									{
										wpis.Uwagi = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
										m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
										wpis.Status = SyncStatusEnum.Bledy;
										bezBledy = false;
										continue;
									}
						
									//zapisanie faktury do GT
									Uchwyt ut = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
									F_zapiszDoGT(definicja, dok, idMagazynu.Value, out information);
									ut.Zakoncz();
									Uchwyt uv = Czasomierz.RozpocznijPomiar("Raport");
									// Status 1 is written here only after a successful write,
									// while every error path below uses status 2.
									m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 1, information);

									m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dok.Id, dok.StatusUniewaznienia);

									uv.Zakoncz();
									wpis.Status = SyncStatusEnum.OK;
									wpis.Uwagi = information;
								}
								else
								{
									wpis.Status = SyncStatusEnum.Pominieto;
									wpis.Uwagi = "Dokument został wcześniej zsynchronizowany";
								}
							}
							catch (COMException ex)
							{
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								log.Error("eksport faktury ", ex);
								wpis.Status = SyncStatusEnum.Bledy;
								// błąd powtórzenia numeru dokumentu
								if (ex.ErrorCode == -2147217527)
								{
									wpis.Uwagi = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dok.NumerPelny;
								}// blad powtorzenia id kontrahenta (nie powinien sie w tym miejscu wystapic bo najpierw sa aktualizowani kontrahenci)
								else if (ex.ErrorCode == -2146825267)
								{
									wpis.Uwagi = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
									Wynik wynikA;
									Dictionary<int, int?> kontrahenci = new Dictionary<int, int?>();
									kontrahenci.Add(dok.Kontrahent.Id, null);
									// The counterparty id is mapped to null and passed to the same
									// IdZewnPodmiotowAktualizuj update used in the simplified run.
									m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", kontrahenci, out wynikA);
									if (wynikA.RodzajBledu != Wynik.TypBledu.BezBledu)
									{
										wpis.Uwagi += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikA.Komunikat + " " + wynikA.ZapytanieSQL;
									}
								}
								else
								{
									wpis.Uwagi = GtNavireoSferaApi.TlumaczCOMException(ex);
								}
								
								m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
								bezBledy = false;
								ua.Zakoncz();
							}
							catch (ThreadAbortException)
							{
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								wpis.Status = SyncStatusEnum.Anulowano;
								UsunzGT(dok.IdZewn);
								ua.Zakoncz();
								throw;
							}
							catch (Exception ex)
							{
								Uchwyt ua = Czasomierz.RozpocznijPomiar("Błędy");
								log.Error("eksport faktury ", ex);
								m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, ex.Message);
								// As in the simplified run, UsunzGT receives dok.IdZewn here but
								// is not called on the COM error path.
								UsunzGT(dok.IdZewn);
								wpis.Status = SyncStatusEnum.Bledy;
								wpis.Uwagi = ex.Message;
								bezBledy = false;
								ua.Zakoncz();
							}
							finally
							{
								// The placeholder is removed here because the first documents may
								// be skipped or waiting and leave the info text unchanged.
								raport.EksportFakturInfo = raport.EksportFakturInfo.Replace("przygotowywanie...", "");
								Uchwyt ub = Czasomierz.RozpocznijPomiar("Raport");
								m_ForestDB.SyncRaport_FS_PoprawWpis(wpis);
								ub.Zakoncz();
								u1_1.Zakoncz();
								ZwolnijDokumenty();
							}
						}
						else
						{
							wpis.Status = SyncStatusEnum.Oczekuje;
							wpis.Uwagi = "Dokument jest właśnie synchronizowany.";
							m_ForestDB.SyncRaport_FS_PoprawWpis(wpis);
						}
					}
					// A single rejected or failed document is enough to make the whole part end as
					// Bledy.
					raport.EksportFaktur = bezBledy ? SyncStatusEnum.OK : SyncStatusEnum.Bledy;

					Uchwyt u3 = Czasomierz.RozpocznijPomiar("Raport");
					if (!String.IsNullOrEmpty(infoPW))
					{
						raport.EksportFakturInfo = infoPW;
					}
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					u3.Zakoncz();
					// The outer finally still runs after this return and saves the report again.
					return;
				}
				catch (ThreadInterruptedException)
				{
					// Cancellation is rethrown after the status is set. The outer finally saves
					// that status before the exception reaches the caller.
					raport.EksportFaktur = SyncStatusEnum.Anulowano;
					throw;
				}
				catch (ThreadAbortException)
				{
					raport.EksportFaktur = SyncStatusEnum.Anulowano;
					throw;
				}
				catch (COMException COMEx)
				{
					raport.EksportFaktur = SyncStatusEnum.Bledy;
					raport.EksportFakturInfo = GtNavireoSferaApi.TlumaczCOMException(COMEx);
				}
				catch (UnauthorizedAccessException UnauthEx)
				{
					log.Error("eksport faktur ", UnauthEx);

					raport.EksportFaktur = SyncStatusEnum.Bledy;
					raport.EksportFakturInfo = String.Format(unauthorizedExceptionMessage, UnauthEx.Message);
				}
				catch (Exception ex)
				{
					raport.EksportFaktur = SyncStatusEnum.Bledy;
					raport.EksportFakturInfo = ex.Message;
				}
				finally
				{
					// Saving the report, closing the PW and logging out happen here in the same
					// order as in the simplified run, whatever the outcome.
					raport.EksportFakturInfo = raport.EksportFakturInfo.Replace("przygotowywanie...", string.Empty);
					
					Uchwyt ua = Czasomierz.RozpocznijPomiar("raport");
					m_ForestDB.Synchronizacja_Raport_Popraw(raport);
					ua.Zakoncz();

					
					Uchwyt ub = Czasomierz.RozpocznijPomiar("zamknij pw");
					m_sfera.ZamknijPW(definicja);
					ub.Zakoncz();
					Uchwyt uc = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
					F_WylogujZeSfery();
					uc.Zakoncz();
					


					u1.Zakoncz();
					// The timing summary covers the whole run since Czasomierz.Resetuj, including
					// the per-document measurements.
					log.InfoFormat("\n\n{0}\n\n", Czasomierz.ZwrocWyniki(UstawieniaDodatkowe.Instancja.WlaczLogSzczegolowy, UstawieniaDodatkowe.Instancja.MinimalnyCzasLogowanychZdarzen));
				}
			}
		}

		#endregion
	}
}
