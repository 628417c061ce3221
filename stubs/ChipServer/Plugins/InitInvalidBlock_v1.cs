// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
// Initial invalid blocks: a block is bad when byte 0 of the spare area of its first or second page is not FFh.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(ChipExtension))]
[ExportMetadata("Name", "InitInvalidBlock_v1")]
public class InitInvalidBlock_v1 : ChipExtension, IBBImplementer
{
    public void CheckPages()
    {
        Chip.instance.UnCheck();
        for (int lun = 0; lun < Chip.memOrg.LUNs; lun++)
        {
            for (int block = 0; block < Chip.memOrg.bloksPLUN; block++)
            {
                Chip.instance.Lun(lun).MemoryArea(0).Block(block).Page(0).Check();
                Chip.instance.Lun(lun).MemoryArea(0).Block(block).Page(1).Check();
            }
        }
    }

    public blockState BlockIsBad(Page page, byte[] data)
    {
        return data[Chip.memOrg.bytesPP] != 0xFF ? blockState.Bad : blockState.Good;
    }
}
