// STAND-IN for Cypress's CyUSB.dll (the Cypress USB driver library, not to be had here).
// Only the members NAND_Prog calls. One simulated NAND-flash adapter (SimulatedAdapter.cs)
// is attached from the start; it is unplugged while a file "adapter.unplugged" exists in the
// working directory of the program, and plugged in again when that file is deleted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CyUSB
{
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 0x01;
        public const byte TGT_DEVICE = 0x00;
        public const byte REQ_VENDOR = 0x40;
        public const byte DIR_TO_DEVICE = 0x00;
    }

    public class USBEventArgs : EventArgs
    {
        public ushort VendorID { get; internal set; }
        public ushort ProductID { get; internal set; }
        public string Product { get; internal set; }
        public USBDevice Device { get; internal set; }
    }

    public class USBDevice
    {
        public string Name { get; internal set; }
        public string Path { get; internal set; }
        public ushort VendorID { get; internal set; }
        public ushort ProductID { get; internal set; }
        internal bool removed;
    }

    public class CyUSBDevice : USBDevice
    {
        private readonly Dictionary<byte, CyUSBEndPoint> _endPoints = new Dictionary<byte, CyUSBEndPoint>();

        internal CyUSBDevice()
        {
            ControlEndPt = new CyControlEndPoint(this, 0x00);
            _endPoints[0x02] = new CyBulkEndPoint(this, 0x02);
            _endPoints[0x86] = new CyBulkEndPoint(this, 0x86);
        }

        public CyControlEndPoint ControlEndPt { get; private set; }

        public CyUSBEndPoint EndPointOf(byte address)
        {
            CyUSBEndPoint endPoint;
            return _endPoints.TryGetValue(address, out endPoint) ? endPoint : null;
        }
    }

    public class CyFX2Device : CyUSBDevice
    {
        /// <summary>The simulated adapter has its firmware already: there is no bare FX2 to load.</summary>
        public bool LoadRAM(string firmwareFile)
        {
            // The file is never read and false always comes back, whereas the library's LoadRAM
            // downloads the named firmware into the FX2's RAM.
            return false;
        }
    }

    public class CyUSBEndPoint
    {
        protected readonly CyUSBDevice _device;

        internal CyUSBEndPoint(CyUSBDevice device, byte address)
        {
            _device = device;
            Address = address;
            // TimeOut is stored, but XferData never reads it and the simulated transfers return at
            // once. The library's end points wait up to TimeOut milliseconds for a transfer.
            TimeOut = 10000;
        }

        public byte Address { get; private set; }
        public uint TimeOut { get; set; }

        /// <summary>Out end points send len bytes of buf, in end points fill buf with len bytes.</summary>
        public bool XferData(ref byte[] buf, ref int len)
        {
            if (_device.removed)
            {
                len = 0;
                return false;
            }
            if ((Address & 0x80) == 0)
                return SimulatedAdapter.Instance.Out(buf, len);
            return SimulatedAdapter.Instance.In(buf, ref len);
        }
    }

    public class CyBulkEndPoint : CyUSBEndPoint
    {
        internal CyBulkEndPoint(CyUSBDevice device, byte address) : base(device, address)
        {
        }
    }

    public class CyControlEndPoint : CyUSBEndPoint
    {
        internal CyControlEndPoint(CyUSBDevice device, byte address) : base(device, address)
        {
        }

        public byte Target { get; set; }
        public byte ReqType { get; set; }
        public byte ReqCode { get; set; }
        public ushort Value { get; set; }
        public ushort Index { get; set; }

        /// <summary>The simulated adapter answers no vendor requests.</summary>
        public bool Write(ref byte[] buf, ref int len)
        {
            len = 0;
            return false;
        }

        public bool Read(ref byte[] buf, ref int len)
        {
            len = 0;
            return false;
        }
    }

    public class USBDeviceList : IDisposable
    {
        public const string UnpluggedFile = "adapter.unplugged";
        private const ushort VID = 0x04B4;
        private const ushort PID = 0x2009;

        private readonly SynchronizationContext _context;
        private readonly string _unpluggedPath;
        private readonly Timer _plugWatch;
        private CyUSBDevice _device;

        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        /// <summary>
        /// deviceMask is ignored and the list holds at most the one simulated adapter, while the
        /// library's list enumerates every attached device the mask selects.
        /// </summary>
        public USBDeviceList(byte deviceMask)
        {
            _context = SynchronizationContext.Current;
            _unpluggedPath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), UnpluggedFile);
            if (!File.Exists(_unpluggedPath))
                _device = NewDevice();
            _plugWatch = new Timer(WatchPlug, null, 200, 200);
        }

        public USBDevice this[int VID, int PID]
        {
            get
            {
                CyUSBDevice device = _device;
                if (device != null && device.VendorID == VID && device.ProductID == PID)
                    return device;
                return null;
            }
        }

        private static CyUSBDevice NewDevice()
        {
            return new CyUSBDevice
            {
                Name = "EvnoLio NAND-Flash adapter (simulated)",
                Path = @"\\?\usb#vid_04b4&pid_2009#simulated",
                VendorID = VID,
                ProductID = PID
            };
        }

        private void WatchPlug(object state)
        {
            bool unplugged = File.Exists(_unpluggedPath);
            CyUSBDevice device = _device;
            if (unplugged && device != null)
            {
                device.removed = true;
                _device = null;
                SimulatedAdapter.Instance.PowerOff();
                Raise(DeviceRemoved, device);
            }
            if (!unplugged && device == null)
            {
                _device = NewDevice();
                Raise(DeviceAttached, _device);
            }
        }

        private void Raise(EventHandler handler, CyUSBDevice device)
        {
            if (handler == null)
                return;
            var args = new USBEventArgs { VendorID = device.VendorID, ProductID = device.ProductID, Product = device.Name, Device = device };
            if (_context != null)
                _context.Post(x => handler(this, args), null);
            else
                handler(this, args);
        }

        public void Dispose()
        {
            _plugWatch.Dispose();
        }
    }
}
