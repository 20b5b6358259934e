using System;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Price arithmetic for goods read from the nexo system: the gross price from a net price
    /// and the item's VAT rate, rounded to the grosz.
    /// </summary>
    public static class KalkulatorCenowy
    {
        public static decimal WyliczCeneBruttoWgNetto(decimal cenaNetto, InsERT.Moria.ModelDanych.StawkaVat stawkaVat)
        {
            decimal procent = stawkaVat == null || stawkaVat.Zwolniona ? 0m : stawkaVat.Stawka;
            return Math.Round(cenaNetto * (100m + procent) / 100m, 2, MidpointRounding.AwayFromZero);
        }
    }
}
