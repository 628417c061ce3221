/*
 * Finds the programmer adapter over CyUSB by vendor and product ID and keeps its endpoints and
 * async transfer wrappers ready for other code. When the adapter is absent, Init and the attach
 * handler try to download the firmware hex file into a device with product ID 0x8613, opened as
 * CyFX2Device. Assigning myDevice always rebuilds the endpoints, so attach and removal events keep
 * them in step with the hardware. StartSession creates a new USBGate per session, and Dispose
 * releases the one held last.
 */
using System;
using CyUSB;
using CyUSB.Async;
using System.Threading;
using System.IO;

namespace NAND_Prog
{
    public class NANDProgDevice : IDisposable
    {
        //USB IDs
        private UInt16 PID = 0x2009;
        private UInt16 VID = 0x04B4;

        /// <summary>
        /// Resolved against the working directory when the object is built, so a later directory
        /// change does not move it.
        /// </summary>
        private string firmware = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "NandFlashInterface.hex");

        private USBDeviceList usbDevices;
        private CyUSBDevice _myDevice;
        private CyBulkEndPoint _outEpt;
        private CyBulkEndPoint _inEpt;
        private CyControlEndPoint _ctrlEpt;

        private CyUSBAsyncWrapper _pcToUSB;
        private CyUSBAsyncWrapper _usbToPc;
        private USBGate _usbGate;

        public static NANDProgDevice Instance { get; private set; }

        public NANDProgDevice()
        {
        }

        public CyUSBDevice myDevice
        {
            get
            {
                return _myDevice;
            }
            set
            {
                _myDevice = value;
                CreateEpt();
            }
        }

        public CyBulkEndPoint outEpt
        {
            get { return _outEpt; }
        }

        public CyBulkEndPoint inEpt
        {
            get { return _inEpt; }
        }

        public CyControlEndPoint ctrEpt
        {
            get { return _ctrlEpt; }
        }

        public CyUSBAsyncWrapper pcToUSB
        {
            get { return _pcToUSB; }
        }

        public CyUSBAsyncWrapper usbToPc
        {
            get { return _usbToPc; }
        }

        public USBGate usbGate
        {
            get { return _usbGate; }
        }

        /// <summary>
        /// Creates the shared instance on the first call and returns the same object afterwards.
        /// </summary>
        public static NANDProgDevice CreateInstance()
        {
            if (Instance == null)
            {
                Instance = new NANDProgDevice();
            }

            return Instance;
        }

        public void Init()
        {
            // The handlers are attached before the lookup, so an adapter that appears later is
            // still picked up through DeviceAttached.
            usbDevices = new USBDeviceList(CyConst.DEVICES_CYUSB);

            usbDevices.DeviceAttached += new EventHandler(usbDevices_DeviceAttached);
            usbDevices.DeviceRemoved += new EventHandler(usbDevices_DeviceRemoved);


            myDevice = usbDevices[VID, PID] as CyUSBDevice;

            if (myDevice != null )
            {
                LogHelper.Log(myDevice.Name + " - connected\r\n");
                return;
            }

            // On success myDevice stays null here. It is only set once a device with the adapter
            // IDs raises DeviceAttached.
            if (LoadToRAM()==false )
            {
                myDevice = null;

                LogHelper.Log("Hardware error:");
                LogHelper.Log("no load firmware to the adapter" + System.Environment.NewLine,1);
            }
        }

        internal bool IsConnected()
        {
            if (myDevice != null)
                return true;
            return false;
        }

        private bool LoadToRAM()
        {
            CyFX2Device dev = usbDevices[VID, 0x8613] as CyFX2Device;

            if (dev == null)
                return false;

            //////////////////////////////////////////////////////////////////
            // Download RAM.
            return dev.LoadRAM(firmware);
            /////////////////////////////////////////////////////////////////
        }

        /// <summary>
        /// A matching device becomes myDevice, which rebuilds its endpoints, and the current chip
        /// provider, if there is one, is reset. Any other attached device triggers a firmware
        /// download attempt, and if that fails myDevice is cleared.
        /// </summary>
        void usbDevices_DeviceAttached(object sender, EventArgs e)
        {
            USBEventArgs usbEvent = e as USBEventArgs;

            if ((usbEvent.ProductID == PID) && (usbEvent.VendorID == VID))
            {
                myDevice = usbEvent.Device as CyUSBDevice;

                LogHelper.Log(myDevice.Name + " - connected\r\n");

                if (Chip.chipprovider != null)
                {
                    Chip.chipprovider.DoChipReset();
                }
            }
            else
            {
                if (LoadToRAM() == false )
                {
                    myDevice = null;
                }
            }
        }

        void usbDevices_DeviceRemoved(object sender, EventArgs e)
        {
            USBEventArgs usbEvent = e as USBEventArgs;

            if ((usbEvent.ProductID == PID) && (usbEvent.VendorID == VID))
            {
                LogHelper.Log(usbEvent.Product + " - removed\r\n");
                myDevice = null;
            }
        }

        /// <summary>
        /// Address 0x02 is OUT endpoint 2 and 0x86 is IN endpoint 6, since bit 7 of a USB endpoint
        /// address marks the IN direction. Each endpoint gets its own async wrapper on the device
        /// path.
        /// </summary>
        public void CreateEpt()
        {

            if (myDevice != null)
            {
                _outEpt = myDevice.EndPointOf(0x02) as CyBulkEndPoint;
                _pcToUSB = new CyUSBAsyncWrapper(_outEpt, myDevice.Path);

                _inEpt = myDevice.EndPointOf(0x86) as CyBulkEndPoint;
                _usbToPc = new CyUSBAsyncWrapper(_inEpt, myDevice.Path);

                _ctrlEpt = myDevice.ControlEndPt;
            }
            else
            {
                _outEpt = null;
                _inEpt = null;
                _ctrlEpt = null;
            }
        }

        /// <summary>
        /// Each call builds a fresh gate bound to the given cancellation token.
        /// </summary>
        internal void StartSession(CancellationToken cancelationToken)
        {
            _usbGate = new USBGate();
            _usbGate.Init(cancelationToken);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private bool disposed = false;

        /// <summary>
        /// The gate is released only when this is called from Dispose. From the finalizer it is
        /// skipped, since managed objects may already be finalized. The flag makes repeated calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_usbGate != null)
                        _usbGate.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        ~NANDProgDevice()
        {
            Dispose(false);
        }
    }
}
