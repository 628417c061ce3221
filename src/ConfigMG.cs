/*
 * Runs one operation against a chip part: ParseFlowChart turns each instruction into a bus step,
 * optionally followed by the status register's read steps for verification, OperationSignature
 * packs the list into a header sent first over the USB gate, and then each step is pushed or
 * queued in order. GetObjectAddress, GetDataSize, GetDataPlace and GetOffset let steps query the
 * owning part through its interfaces. reportRecipient is state passed between two instances: Run
 * sets it on the status register's instance just before parsing there, and ParseFlowChart hands it
 * to the first status-register data step and clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace NAND_Prog
{
    public class ConfigMG
    {
        #region members
        private ChipPart _owner;
        private ChipPart _reportRecipient;

        private bool _useSpareArea;
        #endregion

        #region Properties
        /// <summary>
        /// Static, so every subscriber hears about incoming data steps from every instance, just
        /// before each is queued.
        /// </summary>
        public static event EventHandler<ConfigMGEventArgs> MgIsReady;

        public ChipPart owner
        {
            get
            {
                return _owner;
            }

            private set
            {
                _owner = value;
            }
        }

        #region constructors
        public ChipPart reportRecipient
        {
            get
            {
                return _reportRecipient;
            }

            set
            {
                _reportRecipient = value;
            }
        }

        public ConfigMG(ChipPart owner)
        {
            _owner = owner;
        }
        #endregion
        #endregion


        public void Run(Operation operation)
        {
            // GetDataSize reads this flag, so it is stored before the steps are built.
            _useSpareArea = operation.optBox.canSpareArea;
            List<BufMG> operation_lbm = ParseFlowChart(operation); // create all steps for our flowchart include sr verification

            if (operation.optBox.IsCheckedOption(typeof(UILib.VerifyBySR)))
            {

                //get current SR
                var parentLun = _owner;
                // Walks up the parent chain to the enclosing LUN; the owner must have one, or
                // parent becomes null and the loop throws.
                while (!(parentLun is LUN))
                    parentLun = parentLun.parent;
                var SR = (parentLun as LUN).activeSR;


                //get read status operation and ahead that operation sr.confMG.reportrecipient = this;
                SR.confMG.reportRecipient = _owner;
                // Only the first AbstractRead in the status register's operations is used; if
                // there is none, Find gives null and parsing throws.
                var andVerBy = SR.confMG.ParseFlowChart(SR.operations.Find(delegate(Operation x) { return x is AbstractRead; }));
                operation_lbm.AddRange(andVerBy);

            }
            // The signature is sent before any step's bytes.
            NANDProgDevice.Instance.usbGate.DataSignature(OperationSignature(operation_lbm));
            foreach (BufMG mg in operation_lbm)
            {
                // Incoming data steps send nothing: they are announced through MgIsReady and
                // queued on the gate, while every other step pushes its bytes at once.
                if (mg is DataMG && (mg as DataMG).direction == Direction.In)
                {
                    if (MgIsReady != null)
                        MgIsReady(this, new ConfigMGEventArgs(mg));

                    NANDProgDevice.Instance.usbGate.ToQueue(mg);
                    continue;
                }

                NANDProgDevice.Instance.usbGate.Push(mg.SendData());
            }
        }

        /// <summary>
        /// These helpers cast the owner to IDatable or IAddresable; an owner lacking the interface
        /// gets null from the cast and the call throws.
        /// </summary>
        internal long GetOffset()
        {
            return (_owner as IDatable).OffSet();
        }

        /// <summary>
        /// Header layout: byte 0 is the bus width flag, byte 1 the LUN id, then three bytes per
        /// step holding the signal code and a big-endian 16-bit cycle count.
        /// </summary>
        private byte[] OperationSignature(List<BufMG> operation_lbm)
        {
            int lenLBM = operation_lbm.Count;
            // At most 20 steps fit: 20 gives 60 bytes plus the 2-byte prefix, 62 in all, while 21
            // (63) throws.
            if (lenLBM*3 > 62)
                throw new Exception("The size of the transaction exceeds the maximum allowable");
            byte[] sign = new byte[lenLBM*3 + 2];

            // The flag stays 0 for any width other than x16.
            if (Chip.memOrg.width == Organization.x8)
                sign[0] = 0;
            if (Chip.memOrg.width == Organization.x16)
                sign[0] = 1;

#region getting LUN instance
            var partParent = _owner;
            // A chip-level owner uses LUN 0; any other part must have a LUN ancestor.
            if (partParent is Chip)
            {
                sign[1] = 0; 
            }
            else
            {
                while (!(partParent is LUN))
                    partParent = partParent.parent;
                var lun = partParent as LUN;
                sign[1] = (byte) lun.id; // Id
            }
#endregion

            int ind = 2;
            byte signCode= 0;
            ushort signCycles = 0;
            foreach (BufMG bufMg in operation_lbm)
            {
                // Command steps map to CLE, address steps to ALE, outgoing data to WE and incoming
                // data to RE.
                if (bufMg is CommandMG)
                    signCode = ChipPart.CLE;
                if (bufMg is AddressMG)
                     signCode= ChipPart.ALE;
                if (bufMg is DataMG)
                   if ((bufMg as DataMG).direction == Direction.Out)
                        signCode =ChipPart.WE;
                    else
                        signCode =ChipPart.RE;

                sign[ind] = signCode;
                ind++;
                // E.g. a one-cycle CommandMG yields CLE, 0x00, 0x01, and a count of 2112 is
                // written as 0x08, 0x40.
                signCycles =(ushort) (bufMg.GetNumberOfCycles() / (byte) Chip.memOrg.width);
                sign[ind] = (byte) ((signCycles >> 8) & 0xFF);
                ind++;
                sign[ind] = (byte)(signCycles & 0xFF);
                ind++;
            }

            return sign;
        }

        /// <summary>
        /// Creates one step per instruction in chain order; CreateBufMG makes this part the owner
        /// of each step.
        /// </summary>
        private List<BufMG> ParseFlowChart(Operation operation)
        {
            var list_bm = new List<BufMG>();

            foreach (Instruction flCh_cell in operation.chainInstructions)
            {
                var mg =  flCh_cell.CreateBufMG(_owner);
                // Only a data step owned by a status register takes the pending recipient, and
                // clearing it means just the first such step gets it.
                if (mg is DataMG && mg.owner is SRregister)
                {
                    (mg as DataMG).inDataReportRecipient = reportRecipient;
                    reportRecipient = null;
                }
                
                list_bm.Add(mg);
            }

            return list_bm;
        }

        internal ulong GetObjectAddress()
        {
            return (_owner as IAddresable).GetAddress();
        }

        /// <summary>
        /// Adds the owner's spare area when the operation allows it, e.g. a 2048-byte page with 64
        /// spare bytes reports 2112.
        /// </summary>
        internal int GetDataSize()
        {
            if (_useSpareArea)
            {
                return (_owner as IDatable).GetDataSize() + (int)_owner.SpareAreaSize();
            }
            return (_owner as IDatable).GetDataSize();
        }

        internal object GetDataPlace()
        {
            return (_owner as IDatable).GetDataPlace();
        }
    }
}
