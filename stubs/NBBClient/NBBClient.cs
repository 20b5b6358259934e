// Stand-in for NBBClient, the client library of the maker's error-report server (outside code that
// no registry serves), together with that server: a report that is sent is received into the
// server's inbox folder (the NBB_SKRZYNKA environment variable, else <temp>/NBB) as one file, where
// it can be read back.
using System;
using System.IO;

namespace NBBClient
{
    public enum ResponseStatus
    {
        OK
    }

    public class Response
    {
        public ResponseStatus Status;
    }

    public class Client
    {
        public static string Inbox
            => Environment.GetEnvironmentVariable("NBB_SKRZYNKA") ?? Path.Combine(Path.GetTempPath(), "NBB");

        /// <summary>Sends one report (an XML document); a report that does not arrive throws.</summary>
        public Response Send(byte[] report)
        {
            Directory.CreateDirectory(Inbox);
            File.WriteAllBytes(Path.Combine(Inbox, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N") + ".xml"), report);
            return new Response { Status = ResponseStatus.OK };
        }
    }
}
