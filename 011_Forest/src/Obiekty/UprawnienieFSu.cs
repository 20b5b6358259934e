/*
 * Pairs a role name with a flag telling whether that permission is held; both values come from the
 * constructor.
 */
namespace Forest.Obiekty
{
    public class UprawnienieFSu
    {
        string nazwaRoli;
        bool czyJestUprawnienie;

        public UprawnienieFSu(string nazwa, bool czyJest)
        {
            nazwaRoli = nazwa;
            czyJestUprawnienie = czyJest;
        }

        public string NazwaRoli
        {
            get { return nazwaRoli; }
            set { nazwaRoli = value; }
        }

        public bool CzyJestUprawnienie
        {
            get { return czyJestUprawnienie; }
            set { czyJestUprawnienie = value; }
        }
    }
}
