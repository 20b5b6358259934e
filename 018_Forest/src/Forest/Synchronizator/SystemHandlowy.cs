namespace Forest.Synchronizator
{
    /// <summary>
    /// The trade system this installation works with. Navireo (a GT system with its own licences)
    /// is told apart from plain GT by the product version the licence manager reports, as the
    /// Navireo login in GtNavireoSferaApi does.
    /// </summary>
    public class SystemHandlowy
    {
        public enum TypEnum
        {
            GT,
            GT_NAVIREO
        }

        private static readonly SystemHandlowy m_instancja = new SystemHandlowy();

        public static SystemHandlowy Instancja
        {
            get { return m_instancja; }
        }

        public TypEnum Typ
        {
            get
            {
                return Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.Navireo
                    ? TypEnum.GT_NAVIREO : TypEnum.GT;
            }
        }
    }
}
