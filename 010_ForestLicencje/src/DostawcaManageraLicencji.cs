/*
 * Exposes one shared licence manager, a ManagerLicencjiGT created once by the static constructor,
 * through a read-only property.
 */
namespace Forest.Licencje
{
    /// <summary>
    /// Klasa zwracająca obiekt implementujący interfejs IManagerLicencji
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class DostawcaManageraLicencji
    {
        static DostawcaManageraLicencji()
        {
            DostawcaManageraLicencji.managerLicencji =
                new ManagerLicencjiGT();
        }

        /// <summary>
        /// Field initializers run before the static constructor body, so this null never overwrites
        /// the instance.
        /// </summary>
        private static IManagerLicencji managerLicencji = null;

        public static IManagerLicencji ManagerLicencji
        {
            get
            {
                return DostawcaManageraLicencji.managerLicencji;
            }
        }
    }
}
