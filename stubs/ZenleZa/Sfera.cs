// Stand-in for the nexo host's object runtime (ZenleZa.Mox.*): the Unity container through which
// the synchroniser asks for the trade system's managers, business objects with Zapisz/Usun, and
// the data sets of entities. It keeps everything in the stand-in's own store (InsERT.Moria.Sfera.
// MagazynSfery), one per server and database, so what the synchroniser writes can be read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InsERT.Moria.Sfera;

namespace ZenleZa.Mox.Runtime.Unity
{
    /// <summary>
    /// A session with one database of the store, opened for one operator. GetObject gives the
    /// manager that implements the asked interface.
    /// </summary>
    public class UnityAdapter
    {
        private static readonly Dictionary<Type, Type> m_implementacje = new Dictionary<Type, Type>();

        public UnityAdapter(BazaSfery baza, InsERT.Moria.ModelDanych.Uzytkownik operatorSfery)
        {
            Baza = baza;
            Operator = operatorSfery;
        }

        public BazaSfery Baza { get; private set; }

        public InsERT.Moria.ModelDanych.Uzytkownik Operator { get; private set; }

        public T GetObject<T>() where T : class
        {
            Type typ;
            lock (m_implementacje)
            {
                if (!m_implementacje.TryGetValue(typeof(T), out typ))
                {
                    typ = typeof(UnityAdapter).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                        && typeof(T).IsAssignableFrom(t) && typeof(ObiektSfery).IsAssignableFrom(t));
                    if (typ == null)
                        throw new InvalidOperationException("Brak obiektu " + typeof(T).Name + " w sferze");
                    m_implementacje[typeof(T)] = typ;
                }
            }
            var obiekt = (ObiektSfery)Activator.CreateInstance(typ);
            obiekt.Sfera = this;
            return (T)(object)obiekt;
        }

        /// <summary>The named registrations (e.g. "NoTracking") give the same objects over the same store.</summary>
        public T GetNamedObject<T>(string nazwa) where T : class
        {
            return GetObject<T>();
        }
    }

    /// <summary>Anything the container hands out: it knows its session.</summary>
    public abstract class ObiektSfery
    {
        public UnityAdapter Sfera { get; set; }

        protected BazaSfery Baza { get { return Sfera.Baza; } }
    }
}

namespace ZenleZa.Mox.ObiektyBiznesowe
{
    using ZenleZa.Mox.Runtime.Unity;

    public interface IObiektBiznesowy : IDisposable
    {
        bool Zapisz();
        bool Usun();
        /// <summary>Why the last Zapisz or Usun failed.</summary>
        IList<string> Bledy { get; }
    }

    /// <summary>
    /// A business object over one entity: Zapisz adds a new entity to the store (giving it an
    /// id) or keeps the changed one; Usun takes it out.
    /// </summary>
    public abstract class ObiektBiznesowy<T> : ObiektSfery, IObiektBiznesowy where T : InsERT.Moria.ModelDanych.Encja, new()
    {
        private readonly List<string> m_bledy = new List<string>();

        public T Dane { get; set; }

        public IList<string> Bledy { get { return m_bledy; } }

        /// <summary>The checks of the trade system for this kind of object; each failed one is a message.</summary>
        protected virtual IEnumerable<string> Sprawdz()
        {
            return Enumerable.Empty<string>();
        }

        public virtual bool Zapisz()
        {
            m_bledy.Clear();
            m_bledy.AddRange(Sprawdz());
            if (m_bledy.Count > 0)
                return false;
            Baza.Zapisz(Dane);
            return true;
        }

        public virtual bool Usun()
        {
            m_bledy.Clear();
            if (!Baza.Usun(Dane))
            {
                m_bledy.Add("Obiekt nie istnieje w bazie.");
                return false;
            }
            return true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The data set of one kind of entity, as read from the store.</summary>
    public interface IDaneObiektow<T>
    {
        IQueryable<T> Wszystkie();
    }

    public class DaneObiektow<T> : IDaneObiektow<T> where T : InsERT.Moria.ModelDanych.Encja
    {
        public DaneObiektow(InsERT.Moria.Sfera.BazaSfery baza)
        {
            Baza = baza;
        }

        protected InsERT.Moria.Sfera.BazaSfery Baza { get; private set; }

        public IQueryable<T> Wszystkie()
        {
            return Baza.Wszystkie<T>().AsQueryable();
        }
    }

    /// <summary>A manager: the data set of its entities and the business objects over them.</summary>
    public interface IMenedzerObiektow<TInterfejs, TEncja, TDane> where TDane : IDaneObiektow<TEncja>
    {
        TDane Dane { get; }
        TInterfejs Utworz();
        TInterfejs Znajdz(TEncja encja);
    }

    public abstract class MenedzerObiektow<TInterfejs, TObiekt, TEncja, TDane> : ObiektSfery
        where TObiekt : ObiektBiznesowy<TEncja>, TInterfejs, new() where TEncja : InsERT.Moria.ModelDanych.Encja, new()
        where TDane : IDaneObiektow<TEncja>
    {
        public TDane Dane
        {
            get { return (TDane)UtworzDane(typeof(TDane), typeof(TEncja), Baza); }
        }

        internal static object UtworzDane(Type interfejs, Type encja, InsERT.Moria.Sfera.BazaSfery baza)
        {
            var ogolna = typeof(DaneObiektow<>).MakeGenericType(encja);
            var typ = interfejs.IsAssignableFrom(ogolna) ? ogolna
                : typeof(DaneObiektow<>).Assembly.GetTypes().First(t => t.IsClass && !t.IsAbstract && interfejs.IsAssignableFrom(t));
            return Activator.CreateInstance(typ, baza);
        }

        protected TObiekt Nowy(TEncja encja)
        {
            return new TObiekt { Sfera = Sfera, Dane = encja };
        }

        public virtual TInterfejs Utworz()
        {
            return Nowy(new TEncja());
        }

        public TInterfejs Znajdz(TEncja encja)
        {
            return encja == null ? default(TInterfejs) : (TInterfejs)(object)Nowy(encja);
        }
    }
}

namespace InsERT.Moria.Sfera
{
    using InsERT.Moria.ModelDanych;

    /// <summary>
    /// The stand-in's store: the databases of the trade system, by server and name, each a set
    /// of entity lists. A database whose file a user has filled (PlikSfery) is read from it and
    /// saved back to it; tests fill one through Baza(...).Zapisz and read back what was written.
    /// </summary>
    public static class MagazynSfery
    {
        private static readonly Dictionary<string, BazaSfery> m_bazy = new Dictionary<string, BazaSfery>(StringComparer.OrdinalIgnoreCase);

        public static BazaSfery Baza(string serwer, string baza)
        {
            lock (m_bazy)
            {
                string klucz = (serwer ?? "").Trim() + "|" + (baza ?? "").Trim();
                BazaSfery wynik;
                if (!m_bazy.TryGetValue(klucz, out wynik))
                {
                    m_bazy[klucz] = wynik = new BazaSfery(baza);
                    if (File.Exists(PlikSfery.Plik(baza)))
                        wynik.Wczytaj(PlikSfery.Plik(baza));
                }
                return wynik;
            }
        }

        public static void Wyczysc()
        {
            lock (m_bazy)
                m_bazy.Clear();
        }
    }

    public class BazaSfery
    {
        private readonly List<Encja> m_encje = new List<Encja>();
        private int m_ostatnieId;
        private string m_plik;

        public BazaSfery(string nazwa)
        {
            Nazwa = nazwa;
        }

        public string Nazwa { get; private set; }

        /// <summary>The version of the trade system's database.</summary>
        public Version Wersja { get; set; } = new Version(0, 0, 0, 0);

        /// <summary>Every stored entity of type T or derived from it.</summary>
        public List<T> Wszystkie<T>() where T : Encja
        {
            lock (m_encje)
                return m_encje.OfType<T>().ToList();
        }

        /// <summary>Takes the entities of the file (those without an id get the next free ids) and keeps it for saving.</summary>
        public void Wczytaj(string plik)
        {
            Version wersja;
            var encje = PlikSfery.Wczytaj(plik, out wersja);
            lock (m_encje)
            {
                Wersja = wersja;
                m_encje.AddRange(encje);
                m_ostatnieId = encje.Select(e => e.Id).DefaultIfEmpty(0).Max();
                foreach (var encja in encje.Where(e => e.Id == 0))
                    encja.Id = ++m_ostatnieId;
                m_plik = plik;
            }
        }

        private void Zachowaj()
        {
            if (m_plik != null)
                PlikSfery.Zapisz(m_plik, Wersja, m_encje);
        }

        /// <summary>Adds the entity when it is new (an id of 0 gets the next free id).</summary>
        public T Zapisz<T>(T encja) where T : Encja
        {
            lock (m_encje)
            {
                if (encja.Id == 0)
                    encja.Id = ++m_ostatnieId;
                else
                    m_ostatnieId = Math.Max(m_ostatnieId, encja.Id);
                if (!m_encje.Contains(encja))
                    m_encje.Add(encja);
                Zachowaj();
                return encja;
            }
        }

        public bool Usun(Encja encja)
        {
            lock (m_encje)
            {
                bool usunieto = m_encje.Remove(encja);
                Zachowaj();
                return usunieto;
            }
        }
    }
}

namespace InsERT.Moria.ModelDanych
{
    /// <summary>Base of the trade system's entities: each has a database id.</summary>
    public abstract class Encja
    {
        public int Id { get; set; }
    }
}
