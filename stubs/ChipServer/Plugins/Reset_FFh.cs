// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "Reset_FFh")]
public class Reset_FFh : Operation
{
    public Reset_FFh()
    {
        name = "Reset";
        based = typeof(Chip);
        chainInstructions.Add(new WriteCommand { command = 0xFF, Implementation = GetCommandMG });
    }
}
