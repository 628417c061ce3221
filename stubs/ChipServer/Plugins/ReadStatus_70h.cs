// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Operation))]
[ExportMetadata("Name", "ReadStatus_70h")]
public class ReadStatus_70h : AbstractRead
{
    public ReadStatus_70h()
    {
        name = "Read";
        based = typeof(Register);
        chainInstructions.Add(new WriteCommand { command = 0x70, Implementation = GetCommandMG });
        chainInstructions.Add(new ReadData { Implementation = ReadRegister });
    }

    private BufMG ReadRegister(ChipPart register)
    {
        var mg = new DataMG { direction = Direction.In };
        mg.SetFrom(register.confMG);
        return mg;
    }
}
