/*
 * Runs blocking XferData calls of one bulk end point as thread-pool tasks, for a whole write or
 * for a read of fixed length. A false return, or a byte count other than the one asked for, faults
 * the task with an IOException naming the device path.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyUSB.Async
{
    /// <summary>
    /// Transfers over one bulk end point of the adapter as tasks
    /// </summary>
    public class CyUSBAsyncWrapper
    {
        private CyBulkEndPoint _endPoint;
        private string _devicePath;

        public CyUSBAsyncWrapper(CyBulkEndPoint endPoint, string devicePath)
        {
            _endPoint = endPoint;
            _devicePath = devicePath;
        }

        public Task WriteAsync(byte[] buffer, CancellationToken token)
        {
            return Task.Run(() =>
            {
                int length = buffer.Length;
                // The token given to Task.Run only stops a task that has not started yet. A
                // running XferData call is not interrupted by it.
                if (!_endPoint.XferData(ref buffer, ref length) || length != buffer.Length)
                    throw new IOException("USB transfer to " + _devicePath + " failed");
            }, token);
        }

        public Task<byte[]> ReadAsync(int length, CancellationToken token)
        {
            return Task.Run(() =>
            {
                byte[] buffer = new byte[length];
                int received = length;
                if (!_endPoint.XferData(ref buffer, ref received) || received != length)
                    throw new IOException("USB transfer from " + _devicePath + " failed");
                return buffer;
            }, token);
        }
    }
}
