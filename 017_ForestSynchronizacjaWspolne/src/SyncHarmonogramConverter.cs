/*
 * Lets a property grid expand a SyncHarmonogram value into its own properties and list them in a
 * fixed order instead of alphabetically. The designer asks GetPropertiesSupported first, then
 * GetProperties, which reads descriptors from the SyncHarmonogram type and sorts them by name.
 */
using System;
using System.ComponentModel;

namespace Forest.Synchronizacja.Wspolne
{
    public class SyncHarmonogramConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returning true tells the designer the value can be expanded, so GetProperties is then
        /// called.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Descriptors come from typeof(SyncHarmonogram), not from value, so the list shown is
            // the same for every instance.
            var pd = TypeDescriptor.GetProperties(typeof(SyncHarmonogram), attributes);

            var sortOrder = new string[]
                                {
                                    "Id",
                                    "Nazwa",
                                    "Aktywny",
                                    "Cykliczny",
                                    "Cykl",
                                    "DanePodmiotu",
									"Slowniki",
									"Uzytkownicy",
									"Kontrahenci",
									"Towary",
									"Cenniki",
									"StanyMagazynowe",
									"InneStanyMagazynowe",
									"InneMagazyny",
									"PrzyjeciaTowaru",
                                    "Inwentaryzacja",
									"EksportujParagony",
                                    "EksportujFaktury",
									"EksportujZwroty",
                                    "Zwroty",
                                    "KursyWalut",
									"EksportujWZ",
									"OstatnioData",
									"StatusOstatnio",
                                    "Zlecajacy",
                                    "ZlecajacyHaslo"
                                };

            // Sort places the named properties first in array order; properties not named follow
            // in alphabetical order.
            return pd.Sort(sortOrder);
        }
    }
}
