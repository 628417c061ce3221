// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "PageProgram_80h_10h")]
public class PageProgram_80h_10h : AbstractProgramm
{
    public PageProgram_80h_10h()
    {
        name = "Program";
        based = typeof(Page);
        chainInstructions.Add(new WriteCommand { command = 0x80, Implementation = GetCommandMG });
        chainInstructions.Add(new WriteAddress { Implementation = (address, size, page) => GetAddressMG(address, Chip.memOrg.colAdrCycles + Chip.memOrg.rowAdrCycles, page) });
        chainInstructions.Add(new WriteData { Implementation = WritePage });
        chainInstructions.Add(new WriteCommand { command = 0x10, Implementation = GetCommandMG });
    }

    private BufMG WritePage(ChipPart page)
    {
        var mg = new DataMG { direction = Direction.Out };
        mg.SetFrom(page.confMG);
        return mg;
    }
}
