// Stand-in for the nexo trade system's API (InsERT.Moria.*) beside the managers: the document
// payments, price-function factory and enums the synchroniser uses, and the host runtime's
// repositories, unit of work and login context (ZenleZa.Mox.*), all over the stand-in's store.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.Runtime.Unity;

namespace InsERT.Moria.ModelDanych
{
    public enum StatusFiskalizacji : byte
    {
        DoWyslania = 0,
        Wyslany = 1
    }

    public enum SposobWskazaniaKontrahenta : byte
    {
        NieWskazany = 0,
        Indywidualnie = 1,
        Inny = 2
    }
}

namespace InsERT.Moria.Dokumenty.Logistyka
{
    /// <summary>The payments of a trade document: each adds a payment entry to the document.</summary>
    public interface IPlatnosciNaDokumencieHandlowym
    {
        void DodajPlatnoscNatychmiastowa(FormaPlatnosci forma, decimal kwota);
        void DodajPlatnoscOdroczona(FormaPlatnosci forma, decimal kwota);
        void DodajPlatnoscOdroczona(decimal kwota, int dni);
        void DodajDomyslnaPlatnoscNatychmiastowaNaKwoteDokumentu();
    }
}

namespace InsERT.Moria.CennikiICeny
{
    /// <summary>A way of working out an item's base price.</summary>
    public interface IFunkcjaWyliczaniaCenyBazowej
    {
        Guid Id { get; }
    }

    public interface IFabrykaFunkcjiWyliczaniaCenyBazowej
    {
        IEnumerable<IFunkcjaWyliczaniaCenyBazowej> Wszystkie();
    }
}

namespace ZenleZa.Mox.DataAccess
{
    /// <summary>A repository over one kind of entity: the query of the stored rows.</summary>
    public interface IRepository<T>
    {
        IQueryable<T> StoreQuery();
    }

    public interface IRejestrRepository : IRepository<Rejestr> { }
}

namespace InsERT.Moria.ModelDanych
{
    /// <summary>A numbering register: the elements of its number format.</summary>
    public class Rejestr : Encja
    {
        /// <summary>The kind of documents it numbers (FS, KFS, PZ, PW, RW, ...).</summary>
        public string Symbol { get; set; }
        public List<ElementFormatu> ElementyFormatu { get; set; } = new List<ElementFormatu>();
    }

    public class ElementFormatu { }

    /// <summary>A format element taken from the document (its address in the object, e.g. the month or the warehouse).</summary>
    public class ElementFormatuKontekst : ElementFormatu
    {
        public string AdresWObiekcie { get; set; }
    }
}

namespace ZenleZa.Mox.Core
{
    /// <summary>The business objects edited together and saved in one go.</summary>
    public class UnitOfWork
    {
        public List<object> Participants { get; } = new List<object>();
    }

    public interface IGetUnitOfWork
    {
        UnitOfWork UnitOfWork { get; }
    }
}

namespace ZenleZa.Mox.Security
{
    /// <summary>Who is logged on in the session.</summary>
    public interface ILoginContext
    {
        Uzytkownik Operator { get; }
    }

    public class LoginContext : ObiektSfery, ILoginContext
    {
        public Uzytkownik Operator { get { return Sfera.Operator; } }
    }
}

namespace ZenleZa.Mox.BusinessObjects
{
    /// <summary>A business object whose totals are worked out again after a change.</summary>
    public interface IPrzelicz
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
    }

    public interface ICena
    {
        bool NieUstawiajCeny { get; set; }
    }

    public interface IRabat
    {
        bool NieUstawiajRabatu { get; set; }
    }
}
