using System;

namespace NAND_Prog
{
    public interface IAddresable
    {
        ulong GetAddress();
    }

    public interface IReportable
    {
        void Report();
    }

    /// <summary>
    /// OffSet, size and place of the data of a part.
    /// </summary>
    public interface IDatable
    {
        long OffSet();
        int GetDataSize();
        object GetDataPlace();
    }

    /// <summary>
    /// MEF metadata view of the chip parts: [ExportMetadata("Name", ...)]
    /// </summary>
    public interface IChipPartMetadata
    {
        string Name { get; }
    }

    /// <summary>
    /// Initial invalid block algorithm of a chip (a ChipExtension)
    /// </summary>
    public interface IBBImplementer
    {
        /// <summary>
        /// Checks the pages that must be read to find the bad blocks
        /// </summary>
        void CheckPages();
        /// <summary>
        /// Decides the state of the block of the page from the data read from that page.
        /// </summary>
        blockState BlockIsBad(Page page, byte[] data);
    }

    /// <summary>
    /// A deployer of the chip provider
    /// </summary>
    public interface IEmploy : IDisposable
    {
    }
}
