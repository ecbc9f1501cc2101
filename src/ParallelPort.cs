/*
 * Writes ASCII commands straight to a parallel port device through the Win32 CreateFile, WriteFile
 * and CloseHandle calls. Callers open the port, send any number of commands and then close it.
 * Send writes through the handle that Open stored, so Open must come first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PostInstall
{
    /// <summary>
    /// A printer on a parallel port, such as LPT1, written to directly.
    /// </summary>
    public class ParallelPort
    {
        /// <summary>
        /// Write access only, because this class never reads from the port.
        /// </summary>
        private const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Opens only a device or file that already exists, so a missing port makes Open throw
        /// instead of creating a file.
        /// </summary>
        private const uint OPEN_EXISTING = 3;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        // "kernel32" and not "kernel32.dll", which Mono's own config sends to the runtime itself.
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        private string portName;
        /// <summary>
        /// Holds INVALID_HANDLE_VALUE whenever the port is not open, which is also the value
        /// CreateFile returns on failure.
        /// </summary>
        private IntPtr hPort = INVALID_HANDLE_VALUE;

        public ParallelPort(string portName)
        {
            this.portName = portName;
        }

        public void Open()
        {
            // Share mode 0 asks for exclusive access, so the open fails while another handle holds
            // the port.
            hPort = CreateFile(portName, GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (hPort == INVALID_HANDLE_VALUE)
            {
                throw new IOException("Can not open port " + portName);
            }
        }

        public void Send(string command)
        {
            // Characters outside ASCII become '?' in the bytes that are sent.
            byte[] data = Encoding.ASCII.GetBytes(command);
            uint written;
            // A short write also counts as failure, for example 10 of 12 bytes written.
            if (!WriteFile(hPort, data, (uint)data.Length, out written, IntPtr.Zero) || written != data.Length)
            {
                throw new IOException("Can not send the command to port " + portName);
            }
        }

        public void Close()
        {
            CloseHandle(hPort);
            // After Close, the handle is invalid again, so a Send without a new Open fails in
            // WriteFile and throws IOException.
            hPort = INVALID_HANDLE_VALUE;
        }
    }
}
