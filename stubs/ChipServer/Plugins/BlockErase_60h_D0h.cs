// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "BlockErase_60h_D0h")]
public class BlockErase_60h_D0h : AbstractErase
{
    public BlockErase_60h_D0h()
    {
        name = "Erase";
        based = typeof(Block);
        chainInstructions.Add(new WriteCommand { command = 0x60, Implementation = GetCommandMG });
        chainInstructions.Add(new WriteAddress { Implementation = (address, size, block) => GetAddressMG(address, Chip.memOrg.rowAdrCycles, block) });
        chainInstructions.Add(new WriteCommand { command = 0xD0, Implementation = GetCommandMG });
    }
}
