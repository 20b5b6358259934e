namespace RaportBledow
{
    /// <summary>
    /// An error report or a suggestion as the form fills it in, under the field names of the report
    /// server: the dump is the collected technical information (null when it could not be made).
    /// </summary>
    public class DaneBledu
    {
        public string description;
        public string email;
        public byte[] memorydump;
        public uint platformid;
        public uint programid;
        public string techversion;
        public string version;
    }
}
