// Stands in for a serial device (customer display, barcode reader, scale) under Mono on Linux:
// a pseudo-terminal pair whose slave name goes into the device's Port setting, and whose master
// end is the device side. Mono's SerialPort.Open sets DTR/RTS with the TIOCMGET ioctl, which a
// pty refuses (ENOTTY); the port's set_signal call is therefore mapped to libc's abs(fd), which
// returns the descriptor (not -1) and touches nothing: a pty has no modem lines.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Forest.Stubs.PortSzeregowy
{
    public class PortSzeregowyPty : IDisposable
    {
        [DllImport("__Internal")] private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);
        [DllImport("libc.so.6", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc.so.6")] private static extern int grantpt(int fd);
        [DllImport("libc.so.6")] private static extern int unlockpt(int fd);
        [DllImport("libc.so.6")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc.so.6", SetLastError = true)] private static extern int read(int fd, byte[] bufor, IntPtr ile);
        [DllImport("libc.so.6", SetLastError = true)] private static extern int write(int fd, byte[] bufor, IntPtr ile);
        [DllImport("libc.so.6")] private static extern int close(int fd);

        private readonly int m_fd;

        static PortSzeregowyPty()
        {
            // Entries are looked up newest first: the plain map keeps the library, the entry
            // before it names the function.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libc.so.6", "abs");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "MonoPosixHelper", null);
        }

        public PortSzeregowyPty()
        {
            m_fd = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            if (m_fd < 0 || grantpt(m_fd) != 0 || unlockpt(m_fd) != 0)
                throw new IOException("pty: " + Marshal.GetLastWin32Error());
            Port = Marshal.PtrToStringAnsi(ptsname(m_fd));
        }

        /// <summary>The port name for the device's settings.</summary>
        public string Port { get; private set; }

        /// <summary>What the program has written to the port (waits for the first bytes).</summary>
        public string F_Odbierz()
        {
            var bufor = new byte[4096];
            int n = read(m_fd, bufor, (IntPtr)bufor.Length);
            if (n < 0) throw new IOException("pty: " + Marshal.GetLastWin32Error());
            return Encoding.ASCII.GetString(bufor, 0, n);
        }

        /// <summary>Sends the text to the program as the device would.</summary>
        public void F_Wyslij(string dane)
        {
            var bufor = Encoding.ASCII.GetBytes(dane);
            if (write(m_fd, bufor, (IntPtr)bufor.Length) != bufor.Length) throw new IOException("pty: " + Marshal.GetLastWin32Error());
        }

        public void Dispose()
        {
            close(m_fd);
        }
    }
}
