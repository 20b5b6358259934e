/*
 * Contract for one action, run through Wykonaj, that consumes a DataSet.
 */
using System.Data;

namespace Forest.Wydruki
{
    public interface IAkcjaDrukowania
    {
        void Wykonaj(DataSet dane);
    }
}
