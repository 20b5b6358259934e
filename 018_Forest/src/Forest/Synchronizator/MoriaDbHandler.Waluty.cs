/*
 * Reads every currency from the Sfera connection and returns them in a dictionary keyed by
 * lower-cased symbol, with success or failure reported through the out result. Each currency gets
 * rate 1.0 dated today instead of a fetched rate. A MoriaException propagates to the caller, while
 * any other exception becomes error data and a null return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Forest.Common.DB;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Waluty;
using ZenleZa.Mox.ObiektyBiznesowe;

using Forest.Synchronizator.Sfera;
using InsERT.Moria.Sfera;
using Forest.Obiekty;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Windows;
using System.Net.NetworkInformation;

namespace Forest.Synchronizator {
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase {
        public override System.Collections.Generic.Dictionary<string, Forest.Obiekty.Waluta> F_pobierzDaneWalut(out Forest.Common.DB.Wynik wynik) {
            log.Error("Rozpoczęto pobieranie słownika walut.");
            wynik = new Forest.Common.DB.Wynik();
            // wynik is preset to an error type and cleared once the currencies are read.
            wynik.RodzajBledu = Forest.Common.DB.Wynik.TypBledu.DOWOLNY_BLAD;
            Dictionary<string, Forest.Obiekty.Waluta> l = new Dictionary<string, Forest.Obiekty.Waluta>();
            try {
                var z = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IWaluty>().Dane.Wszystkie();
                // Keys are lower-cased symbols, so "EUR" and "eur" would collide: ToDictionary
                // then throws and the catch below returns null.
                l = z.Select(w => new Forest.Obiekty.Waluta() {
                    Symbol = w.Symbol,
                    Nazwa = w.Nazwa,
                    Kurs = 1.0M,
                    DataKursu = DateTime.Today
                }).ToDictionary(w => w.Symbol.ToLower(), w => w);
                log.Error("Zakończono pobieranie słownika walut.");
                wynik.RodzajBledu = Forest.Common.DB.Wynik.TypBledu.Brak;
            } catch (Exception ex) {
                // Bare throw keeps the original stack trace for the caller.
                if (ex is MoriaException) {
                    throw;
                }
                wynik = F_ustawDaneBledu(ex, "Pobieranie walut:");
                // Null marks failure, while an empty dictionary means the read worked but found no
                // currencies.
                return null;
            }
            return l;
        }
    }
}
