/*
 * Drives the transfers of one operation: signature and data buffers go out through the device's
 * pcToUSB wrapper, and each DataMG given to ToQueue gets as many bytes from usbToPc as its cycle
 * count. Each call waits for its transfer to finish, so bytes reach the adapter in call order.
 * Init sets the cancellation token, which is checked before every transfer. Counted bytes feed a
 * whole-percent progress report.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace NAND_Prog
{
    /// <summary>
    /// One session of transfers with the adapter: the operation signature and the pushed buffers go out in order,
    /// each queued DataMG gets its bytes back
    /// </summary>
    public class USBGate : IDisposable
    {
        /// <summary>
        /// Default until Init is called, and a default token never signals cancellation.
        /// </summary>
        private CancellationToken _token;
        private bool _endsession;
        private long _transmittedBytes;
        private long _receivedBytes;
        private int _percent;

        public long sheduledReceiveBytes { get; set; }
        public long sheduledTransmitBytes { get; set; }

        /// <summary>
        /// Set at the end of the operation: the session ends once every queued transfer has arrived
        /// </summary>
        public bool endsession
        {
            get { return _endsession; }
            set
            {
                _endsession = value;
                if (value)
                    LogHelper.StatusMessage(Transferred(), 1, 100);
            }
        }

        public void Init(CancellationToken token)
        {
            _token = token;
        }

        public void DataSignature(byte[] signature)
        {
            Transmit(signature);
        }

        public void Push(byte[] data)
        {
            Transmit(data);
            // Counted only after the write succeeded; signature bytes sent through DataSignature
            // are never counted.
            _transmittedBytes += data.Length;
            Progress();
        }

        public void ToQueue(BufMG mg)
        {
            DataMG dataMG = mg as DataMG;
            byte[] data = Wait(GetDevice().usbToPc.ReadAsync(dataMG.GetNumberOfCycles(), _token));
            _receivedBytes += data.Length;
            dataMG.ReceiveData(data);
            Progress();
        }

        private void Transmit(byte[] data)
        {
            Wait(GetDevice().pcToUSB.WriteAsync(data, _token));
        }

        private NANDProgDevice GetDevice()
        {
            _token.ThrowIfCancellationRequested();
            if (!NANDProgDevice.Instance.IsConnected() || NANDProgDevice.Instance.pcToUSB == null)
                throw new IOException("NAND-Flash interface is not connected");
            return NANDProgDevice.Instance;
        }

        private T Wait<T>(Task<T> transfer)
        {
            // Waiting on the plain task first lets the fault be unwrapped below, before Result
            // could throw it wrapped in an AggregateException.
            Wait((Task)transfer);
            return transfer.Result;
        }

        private void Wait(Task transfer)
        {
            try
            {
                // A cancelled token ends the wait with an OperationCanceledException, which is not
                // caught here; the transfer task itself is not stopped.
                transfer.Wait(_token);
            }
            catch (AggregateException ae)
            {
                throw ae.InnerException;
            }
        }

        private void Progress()
        {
            double percent = 0;
            // Receive progress wins whenever any reads are scheduled: with 4096 scheduled and 1024
            // received, the result is 25, whatever was transmitted.
            if (sheduledReceiveBytes > 0)
                percent = 100.0 * _receivedBytes / sheduledReceiveBytes;
            else if (sheduledTransmitBytes > 0)
                percent = 100.0 * _transmittedBytes / sheduledTransmitBytes;

            // Reports only when the whole percent rises, so there is at most one message per
            // percent. Values above 100 are not shown.
            if ((int)percent > _percent && percent <= 100)
            {
                _percent = (int)percent;
                LogHelper.StatusMessage(Transferred(), 1, _percent);
            }
        }

        private string Transferred()
        {
            return "Transmitted " + _transmittedBytes + " bytes, received " + _receivedBytes + " bytes";
        }

        public void Dispose()
        {
            // Sets the field directly, so unlike the endsession setter it posts no final status
            // message.
            _endsession = true;
        }
    }
}
