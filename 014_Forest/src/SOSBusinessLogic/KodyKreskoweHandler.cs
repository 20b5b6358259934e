/*
 * Internal class with only an empty constructor and no state or behaviour.
 */
using Forest.Obiekty;
using SOSDataProvider;

namespace SOSBusinessLogic
{
    internal class KodyKreskoweHandler
    {
        public KodyKreskoweHandler()
        {
        }
    }
}
