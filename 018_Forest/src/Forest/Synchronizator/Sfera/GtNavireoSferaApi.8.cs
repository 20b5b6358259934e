using Forest.Synchronizator.Interfejsy;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : ISferaAPI
    {
    }
}
