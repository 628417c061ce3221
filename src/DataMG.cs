/*
 * Data bus step that either sends bytes to the device or receives them from it, depending on
 * direction. Its bytes live in byteRepository when the owning part supplies an array, as registers
 * do, and otherwise come from or go to the chip's shared data provider, keyed by owner. On x16
 * parts only repository data is widened on send and narrowed on receive. Received bytes go to
 * RecieveData subscribers if there are any, and are saved only when there are none.
 */
using System;
using System.Collections.Generic;

namespace NAND_Prog
{
    public class DataMG:BufMG
    {
        public event EventHandler<DataMGEventArgs> RecieveData;
        /// <summary>
        /// New steps send data unless direction is set to In.
        /// </summary>
        protected Direction _direction = Direction.Out;
        private ChipPart _inDataReportRecipient;

        public Direction direction
        {
            get
            {
                return _direction;
            }

            set
            {
                _direction = value;
            }
        }
        public ulong dataOffset
        {
            get; set;
        }
        public long dataSize
        {
            get; set;
        }

        public byte[] byteRepository
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the byte repository.
        /// </summary>
        /// <param name="data_place">The data place.</param>
        public void SetDataPlace(object data_place)
        {
            if(data_place is byte[])
                byteRepository = (byte[]) data_place;
        }

        /// <summary>
        /// checking that we have valid data provider source
        /// </summary>
        /// <param name="owner"></param>
        public override void SetFrom(ConfigMG owner)
        {
            // The size is the owner's data size, including spare bytes when the running operation
            // enables them.
            _numberOfcycles = owner.GetDataSize();
            var data_place = owner.GetDataPlace();

            // An offset is recorded only for a provider-backed owner; an owner that supplies an
            // array becomes the repository instead.
            if (data_place is DataProvider)
                dataOffset = (ulong) owner.GetOffset();

            if (data_place is byte[])
                byteRepository = (byte[]) data_place;
        }

        public override byte[] SendData()
        {
            // Incoming steps return null; ConfigMG.Run queues them instead of pushing their bytes.
            if (_direction == Direction.In)
                return null; 
            
            // Provider data is sent as is, without word widening.
            if (byteRepository != null)
                if(width == Organization.x16)
                    return ConvertToWord(GetData());

            return GetData();
        }

        public byte[] GetData()
        {
            // A repository is returned whole, whatever the cycle count.
            if (byteRepository != null)
                return byteRepository;

            byte[] data = Chip.chipprovider.dataProvider.GetData(owner);
            byte[] sized = new byte[_numberOfcycles]; // the size the operation signature gives the step: bytes of the file past it stay out, missing ones are 0xFF
            for (int i = 0; i < sized.Length; i++)
                sized[i] = i < data.Length ? data[i] : byte.MaxValue;
            return sized;
        }

        public ChipPart inDataReportRecipient
        {
            get
            {
                return _inDataReportRecipient;
            }

            set
            {
                _inDataReportRecipient = value;
            }
        }


        public void ReceiveData(byte[] content)
        {
            byte[] convertedContent = content;
            if(byteRepository != null)
                if (width == Organization.x16)
                    convertedContent = ConvertToByte(content);
            // Subscribers take over the data: SaveData is skipped whenever the event has any
            // handler.
            if (RecieveData != null)
            {
                RecieveData(this, new DataMGEventArgs(convertedContent));
                return;
            }
            SaveData(convertedContent);
        }

        private byte[] ConvertToByte(byte[] word_content)
        {
            // Keeps the even-index bytes, e.g. {0x12, 0x00, 0x34, 0x00} becomes {0x12, 0x34}.
            byte[] convContent = new byte[word_content.Length/2];
            for (int i = 0; i < word_content.Length; i++)
            {
                if (i%2 == 0)
                    convContent[i/2] = word_content[i];
            }
            return convContent;
        }

        public void SaveData(byte[] content)
        {
            if (byteRepository != null)
            {
                // Copies into the existing array from index 0, so a register's content updates in
                // place; content longer than the array throws.
                content.CopyTo(byteRepository, 0);
                return;
            }
            Chip.chipprovider.dataProvider.SaveData(owner, content);
        }

        public override int GetNumberOfCycles()
        {
            // Repository steps scale by the width value like other steps, while provider steps
            // give the raw count and the signature's division by width still applies to it.
            return byteRepository != null ? this._numberOfcycles * ((int) width) : this._numberOfcycles;
        }
    }
}
