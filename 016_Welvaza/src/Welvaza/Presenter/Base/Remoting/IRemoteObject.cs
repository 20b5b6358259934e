/*
 * Contract for a remoting object that records running POS instances by user name and process id.
 */
using System;
using System.Collections.Generic;


namespace Forest.Presenter.Base.Remoting
{
    /// <summary>
    /// Interface for remoting object.
    /// </summary>
    public interface IRemoteObject
    {
        List<int> F_zwrocIdyProcesow();
        List<String> F_nazwyUzytkownikow();
        void F_dodajPOS(String nazwaUzytkownika, int proces);
        void F_usunPOS(int proces);
    }
}
