// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "ReadParameterPage_ECh")]
public class ReadParameterPage_ECh : AbstractRead
{
    public ReadParameterPage_ECh()
    {
        name = "Read";
        based = typeof(Register);
        chainInstructions.Add(new WriteCommand { command = 0xEC, Implementation = GetCommandMG });
        chainInstructions.Add(new WriteAddress { Implementation = GetAddressMG });
        chainInstructions.Add(new ReadData { Implementation = ReadRegister });
    }

    private BufMG ReadRegister(ChipPart register)
    {
        var mg = new DataMG { direction = Direction.In };
        mg.SetFrom(register.confMG);
        return mg;
    }
}
