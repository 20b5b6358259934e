/*
 * Makes a user object expandable in a property grid and lists the properties of Uzytkownik in a
 * fixed order instead of the default one.
 */
using System;
using System.ComponentModel;

namespace Forest.Obiekty
{
    public class UzytkownikConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {

            // Properties come from the Uzytkownik type itself, not from the passed value, filtered
            // by the given attributes.
            PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(typeof(Uzytkownik), attributes);

            // Sort puts the named properties first, in array order; any others follow.
            return collection.Sort(new string[] { "Id", "Identyfikator", "Imie", "Nazwisko", "ImieNazwisko", "Login", "Haslo", "HasloZewnetrzne", "NazwaSieciowa", "Uprawnienia", "DokumentDomyslnyPusty", "DomyslnaKasa", "MaksymalnaIloscDokumentow", "RabatMaksymalnyProcent", "CenaMaksymalnyProcent", "PokazujBilansPrzyZamknieciu", "PokazujBilansPrzyOtwarciu", "Zdjecie", "Kod", "Pin", "Status", "NazwaTypu", "Rola", "Format", "Usuniety" });

        }
    }
}
