/*
 * Stores licence data (a map from licence number to Forest database GUID, plus a list of blocked
 * GUIDs) and converts the whole object to encrypted bytes and back. Zaszyfruj serializes with
 * BinaryFormatter into the encrypting stream from Szyfrowanie, and Odszyfruj reads back through
 * the matching decrypting stream. While reading, the nested binder admits this class and otherwise
 * only strings, GUIDs, arrays of them and core generic collections built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;

namespace Forest.Licencje
{
   [System.Runtime.InteropServices.ComVisible(false)]
    [Serializable]
    public class InformacjeLicencyjneGT
    {
        /// <summary>
        /// An unknown licence number yields the default Guid instead of throwing.
        /// </summary>
        public Guid ZwrocGuidNaPostawieNumeruLicencji(string numerLicencji)
        {
            if (this.slownikNumerLicencjiWGuidBazy.ContainsKey(numerLicencji))
            {
                return (Guid)this.slownikNumerLicencjiWGuidBazy[numerLicencji];
            }

            return new Guid();
        }

        /// <summary>
        /// Writes through the indexer, so an existing number gets its GUID replaced instead of
        /// throwing, exactly as ZmienInformacjeOBazieForesta does.
        /// </summary>
        public void DodajInformacjeOBazieForesta(string numerLicencji,
            Guid identyfikatorBazyForesta)
        {
            this.slownikNumerLicencjiWGuidBazy[numerLicencji] = identyfikatorBazyForesta;
        }

        public void OdblokujBazeForesta(Guid guid)
        {
            if (this.zakazaneIdentyfikatory.Contains(guid))
            {
                this.zakazaneIdentyfikatory.Remove(guid);
            }
        }

        public void ZmienInformacjeOBazieForesta(string numerLicencji, Guid identyfikatorBazyForesta)
        {
            this.slownikNumerLicencjiWGuidBazy[numerLicencji] = identyfikatorBazyForesta;
        }

        public bool IdentyfikatorZakazany(Guid identyfikatorBazyForesta)
        {
            return this.zakazaneIdentyfikatory.Contains(identyfikatorBazyForesta);
        }

        readonly Dictionary<string, Guid> slownikNumerLicencjiWGuidBazy =
            new Dictionary<string, Guid>();

        List<Guid> zakazaneIdentyfikatory = new List<Guid>();

        public void DodajZakazanyIdentyfikator(Guid identyfikatorForestaZBazyGT)
        {
            this.zakazaneIdentyfikatory.Add(identyfikatorForestaZBazyGT);
        }

        public static InformacjeLicencyjneGT Odszyfruj(byte[] zaszyfrowaneInformacjeLicencyjne)
        {
            using (MemoryStream strumienLicencjiZӰdana = new MemoryStream(zaszyfrowaneInformacjeLicencyjne))
            {
                using (CryptoStream deszyfrujacy = Szyfrowanie.StrumienDeszyfrujacy(strumienLicencjiZӰdana))
                {
                    BinaryFormatter formatKodujacyZad = new BinaryFormatter();
                    // The binder limits which types the payload may name; any other type makes
                    // Deserialize fail with SerializationException.
                    formatKodujacyZad.Binder = new BinderInformacjiLicencyjnych();
                    return (InformacjeLicencyjneGT)formatKodujacyZad.Deserialize(deszyfrujacy);
                }
            }
        }

        public static byte[] Zaszyfruj(InformacjeLicencyjneGT informacjeLicencyjne)
        {
            byte[] zaszyfrowane = null;
            using (MemoryStream strumienDocelowy = new MemoryStream())
            {
                using (CryptoStream strumienZdekodowany = Szyfrowanie.StrumienSzyfrujacy(strumienDocelowy))
                {
                    BinaryFormatter formatKodujacyPlanowane = new BinaryFormatter();
                    formatKodujacyPlanowane.Serialize(strumienZdekodowany, informacjeLicencyjne);
                    // FlushFinalBlock writes the cipher's last block; without it the buffer could
                    // lack the final bytes.
                    strumienZdekodowany.FlushFinalBlock();
                    strumienZdekodowany.Flush();

                    zaszyfrowane = new byte[strumienDocelowy.Length];
                    Array.Copy(strumienDocelowy.ToArray(), zaszyfrowane, zaszyfrowane.Length);
                }
            }

            return zaszyfrowane;
        }

        private sealed class BinderInformacjiLicencyjnych : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matched by full name alone, so the assembly name stored in the payload is
                // ignored for this class.
                if (typeName == typeof(InformacjeLicencyjneGT).FullName)
                {
                    return typeof(InformacjeLicencyjneGT);
                }

                // Resolution failures return null rather than throwing and are rejected below with
                // the same exception as disallowed types.
                Type typ = Type.GetType(typeName + ", " + assemblyName, false);
                if (typ == null || !TypDozwolony(typ))
                {
                    throw new SerializationException("Niedozwolony typ: " + typeName);
                }

                return typ;
            }

            private static bool TypDozwolony(Type typ)
            {
                // Arrays are judged by their element type, so Guid[] passes and int[] does not.
                if (typ.IsArray)
                {
                    return TypDozwolony(typ.GetElementType());
                }

                if (typ == typeof(string) || typ == typeof(Guid))
                {
                    return true;
                }

                // Only generic types from the core library's System.Collections.Generic qualify,
                // and each type argument must pass in turn: Dictionary<string, Guid> passes,
                // List<int> fails on int.
                if (typ.IsGenericType && typ.Assembly == typeof(object).Assembly
                    && typ.Namespace == "System.Collections.Generic")
                {
                    return typ.GetGenericArguments().All(TypDozwolony);
                }

                return false;
            }
        }
    }
}
