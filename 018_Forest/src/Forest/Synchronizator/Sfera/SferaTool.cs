namespace Forest.Synchronizator.Sfera
{
    /// <summary>
    /// The managers of an open GT session, got the same way as for a Navireo session: the
    /// document manager works in the given warehouse when one is given.
    /// </summary>
    static class SferaTool
    {
        public static ZenleZa.Kontrahenci getKontrahenci(ZenleZa.Subiekt sgt)
        {
            return sgt.Kontrahenci;
        }

        public static ZenleZa.SuDokumentyManager getSuDokumenty(ZenleZa.Subiekt sgt, int? magazyn)
        {
            if (magazyn.HasValue)
            {
                sgt.MagazynId = magazyn;
            }
            return sgt.SuDokumentyManager;
        }

        public static ZenleZa.FinManager getFinManager(ZenleZa.Subiekt sgt)
        {
            return sgt.FinManager;
        }
    }
}
