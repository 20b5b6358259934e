/*
 * Produces a DataSet from an IZrodloDanych, using the supplied ISilnikParsujacy.
 */
using System.Data;
using Forest.Obiekty;
using Forest.ParserRaportow;

namespace Forest.Wydruki
{
   public interface IFabrykaDanychWydruku
    {
        DataSet ZwrocDaneWydruku(IZrodloDanych zrodloDanych, ISilnikParsujacy silnikParsujacy);
    }
}
