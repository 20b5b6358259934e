using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.ObiektyBiznesowe;
using System.Linq;

namespace Forest.Synchronizator.Sfera
{
    public partial class MoriaSferaApi
    {
        /// <summary>
        /// Deletes the document with the given id through the manager of its kind. False when that
        /// manager has no such document; a failed delete throws the error the business object gave.
        /// </summary>
        private bool TryUsunDokument<TObiekt, TEncja, TDane>(IMenedzerObiektow<TObiekt, TEncja, TDane> menedzer, int id)
            where TObiekt : IObiektBiznesowy where TEncja : Encja where TDane : IDaneObiektow<TEncja>
        {
            var dokument = menedzer.Dane.Wszystkie().FirstOrDefault(d => d.Id == id);
            if (dokument == null)
                return false;

            var obiekt = menedzer.Znajdz(dokument);
            try
            {
                if (!obiekt.Usun())
                    throw MoriaKonektor.Instance.StworzWyjatek(obiekt);
            }
            finally
            {
                obiekt.Dispose();
            }
            log.Error(string.Format("Usunięto dokument o Id: {0}", id));
            return true;
        }
    }
}
