/*
 * Sends a command to a printer through the Windows spooler and waits for the printer's reply. Open
 * gets a spooler handle by printer name. Send wraps the command in one RAW job, bounded by
 * SendTimeout, then polls ReadPrinter until the text gathered so far matches ResponsePattern or a
 * receive timeout runs out. Close releases the handle. The three timeouts and ResponsePattern must
 * be set before Send, which reads them on each call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PostInstall
{
    /// <summary>
    /// A printer on a USB port, reached through the spooler by its printer name.
    /// </summary>
    public class USBPort
    {
        /// <summary>
        /// This is the layout of the Win32 DOC_INFO_1 structure. It is a class so it marshals as
        /// the pointer that StartDocPrinter expects. pOutputFile stays null, so the job goes to the
        /// printer's port rather than to a file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class DOC_INFO_1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDatatype;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DOC_INFO_1 pDocInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool WritePrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pcWritten);

        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ReadPrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pNoBytesRead);

        /// <summary>
        /// IntPtr.Zero whenever no printer is open.
        /// </summary>
        private IntPtr hPrinter = IntPtr.Zero;

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int SendTimeout { get; set; }
        /// <summary>
        /// Milliseconds to wait for the first bytes of an answer, measured from the end of the
        /// send.
        /// </summary>
        public int ReceiveStartTimeout { get; set; }
        /// <summary>
        /// Milliseconds allowed after a read that returned data. Once any data has arrived, this
        /// replaces ReceiveStartTimeout.
        /// </summary>
        public int ReceiveIntervalTimeout { get; set; }

        /// <summary>
        /// The regular expression that the printer's answer to each command must match.
        /// </summary>
        public string ResponsePattern { get; set; }

        public void Open(string printerName)
        {
            if (!OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
            {
                throw new IOException("Can not open printer " + printerName);
            }
        }

        /// <summary>
        /// Sends the command as it stands in a RAW document, then reads the answer until it
        /// matches ResponsePattern.
        /// </summary>
        public void Send(string command)
        {
            byte[] data = Encoding.ASCII.GetBytes(command);
            // The job runs on a pool thread so that a blocking spooler call cannot hold the caller
            // past SendTimeout. On timeout the task goes on running by itself.
            Task<bool> write = Task.Run(() =>
            {
                // Level 1 with data type RAW passes the bytes to the printer as they are, without
                // driver rendering.
                if (StartDocPrinter(hPrinter, 1, new DOC_INFO_1 { pDocName = "PostInstall", pDatatype = "RAW" }) == 0)
                {
                    return false;
                }
                int written;
                // Every byte must be written. EndDocPrinter still runs after a failed write, so
                // the job is always ended once it was started.
                bool isWritten = WritePrinter(hPrinter, data, data.Length, out written) && written == data.Length;
                return EndDocPrinter(hPrinter) && isWritten;
            });
            // An unset SendTimeout is 0, which gives up unless the job has already finished. A
            // value of -1 waits without limit.
            if (!write.Wait(SendTimeout))
            {
                throw new TimeoutException("The printer did not take the command in time");
            }
            if (!write.Result)
            {
                throw new IOException("Can not send the command to the printer");
            }

            // The pattern is built on each call, so a ResponsePattern changed between sends
            // applies to the next send. A null pattern makes the Regex constructor throw.
            Regex response = new Regex(ResponsePattern);
            // The pattern is tested before any read, so a pattern that matches the empty string,
            // such as "^", returns at once without reading.
            string answer = "";
            byte[] buffer = new byte[256];
            int timeout = ReceiveStartTimeout;
            Stopwatch waited = Stopwatch.StartNew();
            while (!response.IsMatch(answer))
            {
                int read;
                // Bytes are appended up to 256 at a time, and the whole answer is matched again
                // after each chunk, so a reply split across reads still matches.
                if (ReadPrinter(hPrinter, buffer, buffer.Length, out read) && read > 0)
                {
                    answer += Encoding.ASCII.GetString(buffer, 0, read);
                    // Each chunk restarts the clock. For example, with 300 ms here, an answer
                    // "Error\r\n" that never matches "^Ok" throws about 300 ms after its last
                    // chunk.
                    timeout = ReceiveIntervalTimeout;
                    waited.Restart();
                }
                else if (waited.ElapsedMilliseconds > timeout)
                {
                    // The message includes the text gathered so far, showing what the printer did
                    // send.
                    throw new TimeoutException("The printer did not answer as expected: " + answer);
                }
                else
                {
                    // While ReadPrinter returns nothing, the loop polls every 50 ms, so timeouts
                    // are checked only at that granularity.
                    Thread.Sleep(50);
                }
            }
        }

        public void Close()
        {
            ClosePrinter(hPrinter);
            hPrinter = IntPtr.Zero;
        }
    }
}
