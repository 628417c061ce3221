// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "PageRead_00h_30h")]
public class PageRead_00h_30h : AbstractRead
{
    public PageRead_00h_30h()
    {
        name = "Read";
        based = typeof(Page);
        chainInstructions.Add(new WriteCommand { command = 0x00, Implementation = GetCommandMG });
        chainInstructions.Add(new WriteAddress { Implementation = (address, size, page) => GetAddressMG(address, Chip.memOrg.colAdrCycles + Chip.memOrg.rowAdrCycles, page) });
        chainInstructions.Add(new WriteCommand { command = 0x30, Implementation = GetCommandMG });
        chainInstructions.Add(new ReadData { Implementation = ReadPage });
    }

    private BufMG ReadPage(ChipPart page)
    {
        var mg = new DataMG { direction = Direction.In };
        mg.SetFrom(page.confMG);
        return mg;
    }
}
