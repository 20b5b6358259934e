/*
 * Builds a map from table name to the column names that telemetry must not carry, and fills it
 * entirely in the constructor. Typed entries pass selector lambdas over a model class, and each
 * member name is prefixed to form a column name. Untyped entries pass the column names directly.
 * Both routes end in the string overload, which merges repeated table names into one list, so a
 * table such as adr__Adresy ends up with both its typed and its untyped entries.
 */
using Forest.Obiekty;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Common.Telemetria
{
    public class TelemetryForbiddenColumns: Dictionary<string, List<string>>
    {
        public TelemetryForbiddenColumns()
        {
            // Each selector yields the prefix plus the member name, so a => a.Faks with prefix
            // adr_ gives adr_Faks.
            AddForbiddenColumns<Adres>("adr__Adresy", "adr_", a => a.Faks,
                                                        a => a.Gmina,
                                                        a => a.Kod,
                                                        a => a.NrDomu,
                                                        a => a.NrLokalu,
                                                        a => a.Miejscowosc,
                                                        a => a.Poczta,
                                                        a => a.Powiat,
                                                        a => a.Skrytka,
                                                        a => a.Telefon,
                                                        a => a.Ulica);
            // These columns are given as plain strings rather than selectors. Because the table
            // already has a list, this call appends to the list created just above.
            AddForbiddenColumns("adr__Adresy", "adr_Adres", "adr_WojewodztwoId");
            AddForbiddenColumns<CechaKontrahenta>("sl_CechyPd", "cpd_", c => c.Nazwa);
            AddForbiddenColumns<CechaTowaru>("sl_CechyTw", "ctw_", c => c.Nazwa);
            AddForbiddenColumns("dok__Dokumenty", "dok_SklepId", "dok_PracownikId", "dok_AdresId", "dok_PodmiotId", "dok_PodmiotOdbId", "dok_Opis", "dok_NrIdentNabywcy", "dok_ImieNazwiskoKlienta", "dok_TypNrIdentNabywcy", "dok_IdKasy");
            AddForbiddenColumns<Kasa>("pdm_Kasy", "ks_", k => k.Opis, k => k.Nazwa, k => k.Symbol);
            AddForbiddenColumns("mag__Magazyny", "mag_Symbol", "mag_Nazwa", "mag_Opis", "mag_adr_Id");
            AddForbiddenColumns<Podmiot>("pdm__Podmioty", "pdm_", p => p.Nazwa,
                                                        p => p.Akronim,
                                                        p => p.Symbol,
                                                        p => p.NIP,
                                                        p => p.Bank,
                                                        p => p.KodKarty,
                                                        p => p.Opis,
                                                        p => p.Email,
                                                        p => p.WWW,
                                                        p => p.REGON,
                                                        p => p.PESEL,
                                                        p => p.Indywidualny,
                                                        p => p.Zdjecie);
            AddForbiddenColumns("pdm__Podmioty", "pdm_RachunekBankowy", "pdm_ProgramNrKarty", "pdm_WartoscKarty", "pdm_NrDowodu", "pdm_DataWyd", "pdm_OrganWyd");
            AddForbiddenColumns<Pozycja>("dok_Pozycje", "poz_", p => p.Opis);
            AddForbiddenColumns<Pracownik>("pdm_Pracownicy", "prc_", p => p.Imie, p => p.Nazwisko);
            AddForbiddenColumns("pdm_Sklepy", "skl_Nazwa", "skl_AdresId", "skl_Opis");
            AddForbiddenColumns("pdm_Stanowiska", "pos_Nazwa", "pos_NazwaSieciowa", "pos_Opis");
            AddForbiddenColumns<Towar>("twr__Towary", "twr_", t => t.Symbol, t => t.Opis, t => t.Nazwa);
            AddForbiddenColumns<Uzytkownik>("pdm_Uzytkownicy", "uzt_", u => u.Imie, u => u.Nazwisko, u => u.Login, u => u.Kod, u => u.Zdjecie, u => u.NazwaSieciowa, u => u.Pin);
            AddForbiddenColumns("pdm_Uzytkownicy", "uzt_HasloZewn", "uzt_HasloFst");
        }

        /// <summary>
        /// Returns the name of the member a selector reads. The selectors are typed to return
        /// object, so a value-type property arrives wrapped in a conversion node, and the operand
        /// of that node is checked as the member instead. Any other body shape, such as a method
        /// call or a constant, throws ArgumentOutOfRangeException.
        /// </summary>
        string GetMemberName(LambdaExpression memberSelector)
        {
            if (memberSelector == null)
                throw new ArgumentNullException("memberSelector");

            var memberExpression = memberSelector.Body as MemberExpression;
          
            var operand = memberSelector.Body as UnaryExpression;
            if (operand != null)
                memberExpression = operand.Operand as MemberExpression;

            if (memberExpression != null)
                return memberExpression.Member.Name;
            else
                throw new ArgumentOutOfRangeException("memberSelector");
        }

        void AddForbiddenColumns(string tableName, params string[] columnNames)
        {
            // The first call for a table stores a fresh list copied from the array. Later calls
            // for the same table append to that list without removing duplicates.
            if (!ContainsKey(tableName))
                this[tableName] = columnNames.ToList();
            else
                this[tableName].AddRange(columnNames);
        }

        void AddForbiddenColumns<T>(string tableName, string columnPrefix, params Expression<Func<T, object>>[] columnsExpressions)
        {
            // ToArray resolves every name before the string overload runs. A bad selector
            // therefore throws during construction, and nothing from this call is added to the
            // table.
            AddForbiddenColumns(tableName, columnsExpressions.Select(expr => columnPrefix + GetMemberName(expr)).ToArray());
        }
    }
}
